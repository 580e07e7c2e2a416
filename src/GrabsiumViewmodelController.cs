/*
 * Runs a two-hand first-person viewmodel system. Each hand holds one active GrabsiumViewmodel
 * built from a ViewmodelCollection, plus a list of waiting collections that SortQueue keeps in
 * priority order, promoting the head when it outranks what is held. Update reads player input into
 * the shared ViewmodelInput every frame, then at a fixed animation rate passes it to both hands,
 * steps them and ticks the viewbob. Other systems push state in through the public methods and are
 * called back through TriggerActionFrame. Double viewmodels tie the hands together: adding or
 * removing one side also adds or removes the connected collection on the other hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using static HandMenuController;

public class GrabsiumViewmodelController : MonoBehaviour
{
    private OptionsData optionsData;
    /// <summary>
    /// Set in Awake to the first instance; any later instance destroys its whole GameObject, not
    /// just this component.
    /// </summary>
    public static GrabsiumViewmodelController Instance;

    #region Refs

    /// <summary>
    /// Shared input snapshot, filled by HandleViewmodelInputs and the Input* methods, and handed to
    /// both hands on each animation step or interact click.
    /// </summary>
    public ViewmodelInput input;
    public RawImage extraViewmodelAnim; //the 3D anims

    [SerializeField]
    public GrabsiumViewbob viewbob;
    /// <summary>
    /// When true, Update never calls viewbob.Tick; ReferenceChecks sets it when no viewbob is
    /// assigned so the tick can't hit a null reference.
    /// </summary>
    public bool disableViewbob = false;

    [SerializeField]
    private RawImage rightHandRef;
    public RawImage RightHand => rightHandRef;


    [SerializeField]
    private RawImage leftHandRef;
    public RawImage LeftHand => leftHandRef;


    #endregion

    #region Viewmodel data

    /// <summary>
    /// The held viewmodel per hand. Null means the hand is empty, and SortQueue will then promote
    /// the next queued item or fall back to a default.
    /// </summary>
    [SerializeField]
    public GrabsiumViewmodel rightHand;
    [SerializeField]
    public GrabsiumViewmodel leftHand;

    /// <summary>
    /// Waiting collections per hand, kept in descending priority by SortQueue. The held collection
    /// is not in its list; it is removed from the list when it is promoted.
    /// </summary>
    private List<ViewmodelCollection> rightHandQueue = new List<ViewmodelCollection>();
    private List<ViewmodelCollection> leftHandQueue = new List<ViewmodelCollection>();

    /// <summary>
    /// Animation steps per second, independent of render rate. At 12 the interval is about 0.083 s,
    /// so at 60 fps the hands step roughly every fifth frame.
    /// </summary>
    [SerializeField]
    private int animationFramerate = 12;

    private float animationInterval;
    /// <summary>
    /// Accumulates frame time toward the next animation step; Update subtracts the interval instead
    /// of zeroing it, so leftover time carries into the next frame.
    /// </summary>
    private float timer;

    //random idle anim timer
    [SerializeField]
    private bool doIdleAnim = true;
    /// <summary>
    /// Range in seconds for the random wait between idle animations, x as the minimum and y as the
    /// maximum.
    /// </summary>
    public Vector2 MinMaxTimeBetweenIdleAnimations = new Vector2(10f, 60f);
    private float handIdleAnimTimer = 0;

    //skin Animation
    private ViewmodelAnimationSkin[] activeViewmodelAnimationSkins;
    /// <summary>
    /// The wait chosen for the current idle cycle, rerolled each time it elapses.
    /// </summary>
    private float storedIdleDelay;
    #endregion

    [SerializeField]
    private ViewmodelCollection[] viewmodels;

    //cache viewmodels for speed
    private Dictionary<Viewmodel, ViewmodelCollection> viewmodelDic;

    //state check
    [HideInInspector]
    public bool waitingForInteract;

    /// <summary>
    /// Gates DebugLog, so those messages only appear when this is enabled.
    /// </summary>
    [SerializeField]
    private bool doDebugCommands;

    //the keycode has to be stored in here for a bit due to the order counting keycet -> interact -> keycode
    private int storedKeyNum;

    /// <summary>
    /// Forces input.isSwimming true while set, whatever PlayerData reports.
    /// </summary>
    private bool debugSwim = false;
    private bool skipHandMenuIntro = false;
    /// <summary>
    /// Copied into input.handMenuOptionType every frame; DisableHandMenu resets it to None.
    /// </summary>
    private HandMenuOptionType handMenuOptionType;

    // Check states
    private bool swimCheck = false;
    private bool axeCheck = false;
    /// <summary>
    /// Set through setLoopingCIV and mirrored into input.triggerLoopingCIV every frame.
    /// </summary>
    private bool loopingCIVCheck = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Order matters here. ReferenceChecks runs first so disableViewbob is settled before Update
    /// ticks, and the dictionary is filled before any sorting. With both queues empty, the right
    /// sort queues the default right hand and the left sort blanks the left image.
    /// </summary>
    private void Initialize()
    {
        ReferenceChecks();
        optionsData = OptionsData.LoadData();
        storedIdleDelay = UnityEngine.Random.Range(MinMaxTimeBetweenIdleAnimations.x, MinMaxTimeBetweenIdleAnimations.y);

        //get framerate in order to differentiate higher framerates
        if (animationFramerate <= 0)
        {
            Debug.LogError("Animation framerate must be greater than zero. Please set a positive value.");
            // Falls back to 12 so the division below can't be by zero or produce a negative
            // interval.
            animationFramerate = 12;
        }
        animationInterval = 1.0f / animationFramerate;

        //populate Dictionary
        PopulateDictionary();

        SortQueue(HandType.Right);
        SortQueue(HandType.Left);
        extraViewmodelAnim.texture = TransparentTexture();
    }

    /// <summary>
    /// Counts only while the right hand shows RHV_RightHandDefault. The timer is not reset when
    /// another viewmodel takes over, so it resumes where it paused. For example, with a 25 s delay
    /// and 20 s already counted before an interruption, the idle plays 5 s after the default
    /// returns.
    /// </summary>
    private void RandomHandIdleAnimationUpdate()
    {
        if (rightHand == null || rightHand.viewmodel == null) return;
        if (rightHand.viewmodel.viewmodelIndex != ViewmodelIndex.GetViewmodelConstant(Viewmodel.RHV_RightHandDefault)) return;


        handIdleAnimTimer += Time.deltaTime;
        if (handIdleAnimTimer >= storedIdleDelay)
        {
            handIdleAnimTimer = 0;
            storedIdleDelay = UnityEngine.Random.Range(MinMaxTimeBetweenIdleAnimations.x, MinMaxTimeBetweenIdleAnimations.y);
            // The delay is rerolled even when doIdleAnim is off; only the queueing is skipped. The
            // idle is queued with onlyAddIfHighestPrio, so it is dropped if anything held or
            // waiting has a higher priority.
            if (doIdleAnim)
                AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.RAV_RightHandIdle), HandType.Right, 0, true);
        }
    }

    /// <summary>
    /// Maps each Viewmodel enum value to the first collection in viewmodels carrying that ID, then
    /// warns about later duplicates and about enum values with no collection. Only the
    /// Viewmodel-keyed GetViewmodel overload reads this map; the int overload asks ViewmodelIndex
    /// instead.
    /// </summary>
    private void PopulateDictionary()
    {
        viewmodelDic = new Dictionary<Viewmodel, ViewmodelCollection>();
        HashSet<Viewmodel> remainingViewmodels = new HashSet<Viewmodel>(
            Enum.GetValues(typeof(Viewmodel)).Cast<Viewmodel>());

        foreach (var viewmodel in viewmodels)
        {
            var id = viewmodel.viewmodelID;
            if (!viewmodelDic.ContainsKey(id))
            {
                viewmodelDic[id] = viewmodel;
                remainingViewmodels.Remove(id);
            }
            else
            {
                Debug.LogWarning($"Duplicate Viewmodel for Enum ID '{id}' found. Only the first match will be used.");
                Debug.LogWarning($"Ignoring: {viewmodel.name}");
            }
        }

        foreach (var id in remainingViewmodels)
        {
            Debug.LogWarning($"Enum ID '{id}' does not have a matching Viewmodel.");
        }
    }

    /// <summary>
    /// Rebuilds the movement, look and state parts of input each frame. OptionsData is reloaded if
    /// missing, and the method bails out before touching input if that still fails.
    /// </summary>
    private void HandleViewmodelInputs()
    {
        if (optionsData == null)
        {
            optionsData = OptionsData.LoadData();
            if (optionsData == null)
            {
                Debug.LogError("Failed to load OptionsData!");
                return;
            }
        }

        var move = InputManager.Instance.Input.Player.Move.ReadValue<Vector2>();
        // A 0.1 dead zone per axis: a move of (0.05, 0.5) sets only forward, while (-0.3, -0.3)
        // sets both backward and left.
        input.forward = move.y > 0.1f;
        input.backward = move.y < -0.1f;
        input.left = move.x < -0.1f;
        input.right = move.x > 0.1f;

        input.jump = InputManager.Instance.Input.Player.Jump.IsPressed();
        input.crouch = InputManager.Instance.Input.Player.Crouch.IsPressed();

        input.rightClick = InputManager.Instance.Input.Player.CancelHandMenu.IsPressed();

        input.mouseVelocity = InputManager.Instance.Input.Player.Look.ReadValue<Vector2>();

        // Without PlayerData, isGrounded is not written and keeps its previous value.
        if (PlayerData.instace != null)
        {
            input.isSwimming = (debugSwim) ? true : PlayerData.instace.isSwimming;
            input.isGrounded = PlayerData.instace.playerController.Motor.GroundingStatus.IsStableOnGround;
        }
        else
        {
            input.isSwimming = debugSwim;
        }

        input.triggerLoopingCIV = loopingCIVCheck;

        input.handMenuOptionType = handMenuOptionType;

        // Swim check
        if (input.isSwimming && swimCheck == false)
        {
            // swimCheck makes this an edge trigger, so the swim viewmodel is queued once on
            // entering water and removed once on leaving rather than being re-queued every frame.
            AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.SWIM_Swim), HandType.Right);
            swimCheck = true;
        }
        else if (!input.isSwimming && swimCheck == true)
        {
            // This is not forced, so only a queued swim entry is removed; a swim viewmodel already
            // held in a hand stays there.
            RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.SWIM_Swim));
            swimCheck = false;
        }
    }

    /// <summary>
    /// Stored only; Update copies it into input on the next frame.
    /// </summary>
    public void setHandMenuViewmodel(HandMenuOptionType option)
    {
        this.handMenuOptionType = option;
    }

    public void setLoopingCIV(bool state)
    {
        loopingCIVCheck = state;
    }

    /// <summary>
    /// Looks the skin up by name and replaces any active skin that has the same viewmodelIndex,
    /// dropping null entries on the way, so there is at most one skin per index. An unknown name is
    /// logged and leaves the active skins unchanged. Both held hands are then told to refresh.
    /// </summary>
    public void AddAnimationSkin(string name) {
        ViewmodelAnimationSkin skin = ViewmodelIndex.GetViewmodelSkinAnimation(name);
        if (skin == null) {
            ErrorLog.Log($"Couldn't find viewmodel skin: {name}.");
            return;
        }

        if(activeViewmodelAnimationSkins==null) activeViewmodelAnimationSkins = new ViewmodelAnimationSkin[0];
        foreach (var activeSkin in activeViewmodelAnimationSkins) {
            if (activeSkin != null && activeSkin.viewmodelIndex == skin.viewmodelIndex)
                break; 
        }

        // Remove existing skins for this viewmodel and add the new one
        activeViewmodelAnimationSkins = activeViewmodelAnimationSkins
            .Where(activeSkin => activeSkin != null && activeSkin.viewmodelIndex != skin.viewmodelIndex)
            .Concat(new ViewmodelAnimationSkin[] { skin })
            .ToArray();
        
        UpdateViewmodelAnimationSkin();
    }

    /// <summary>
    /// Drops every active skin for that index, plus any null entries, then refreshes both held
    /// hands.
    /// </summary>
    public void RemoveAnimationSkin(int viewmodelIndex)
    {
        if (activeViewmodelAnimationSkins == null) return;
        
        activeViewmodelAnimationSkins = activeViewmodelAnimationSkins
            .Where(activeSkin => activeSkin != null && activeSkin.viewmodelIndex != viewmodelIndex)
            .ToArray();
    
        UpdateViewmodelAnimationSkin();
    }
    
    private void UpdateViewmodelAnimationSkin(){
        var leftHandViewmodelExist = GetHandViewmodelReference(HandType.Left);
        if (leftHandViewmodelExist != null)
            leftHandViewmodelExist.UpdateAnimationSkin();

        var rightHandViewmodelExist = GetHandViewmodelReference(HandType.Right);
        if (rightHandViewmodelExist != null)
            rightHandViewmodelExist.UpdateAnimationSkin();
    }

    /// <summary>
    /// Returns the first active skin for the index, or null when none matches or none are active.
    /// </summary>
    public ViewmodelAnimationSkin GetAnimationSkin(int viewmodelIndex)
    {
        if (activeViewmodelAnimationSkins == null || activeViewmodelAnimationSkins.Length == 0)
            return null;
        
        return activeViewmodelAnimationSkins
            .Where(activeSkin => activeSkin != null)
            .FirstOrDefault(activeSkin => activeSkin.viewmodelIndex == viewmodelIndex);
    }
    
    #region Update

    /// <summary>
    /// Input is read first so both hands step with this frame's state. Only one step runs per frame
    /// even if the timer holds several intervals. For example, a 0.25 s hitch at 12 fps leaves
    /// about 0.167 s after one step, so the next two frames each step once to catch up.
    /// </summary>
    private void Update()
    {
        HandleViewmodelInputs();
        RandomHandIdleAnimationUpdate();

        timer += Time.deltaTime;
        if (timer >= animationInterval)
        {
            timer -= animationInterval;
            
            if(leftHand!=null){
                leftHand.RecieveInput(input);
                // leftHand is checked again in case RecieveInput left the hand empty.
                if(leftHand!=null) leftHand.Step();
            }
            
            if (rightHand != null) {
                rightHand.RecieveInput(input);
                rightHand.Step();
            }
            
            if (!disableViewbob)
            {
                viewbob.Tick();                
            }
        }
    }

    #endregion

    /// <summary>
    /// Called when a hand's animation reaches an action frame. waitingForInteract is cleared before
    /// anything can fail, so it never stays set after an exception. interact and lockedInteract go
    /// through SafeInteract, which skips null interactables. unInteract cancels a HoldInteractable
    /// and otherwise calls Interact again. ability attacks when the right hand holds the axe and
    /// places when the left hand is a PickupableObjectViewmodel. none returns without doing
    /// anything.
    /// </summary>
    public void TriggerActionFrame(actionFrameType type, Interactable interactable = null)
    {
        
        Debug.Log("ActionFrame named " + type);
        waitingForInteract = false;
        
        try
        {
            switch (type)
            {
                case actionFrameType.interact:
                    SafeInteract(interactable, () => interactable.Interact());
                    break;
                case actionFrameType.unInteract:
                    if (IsValidInteractable(interactable) && interactable is HoldInteractable holdInteractable)
                    {
                        SafeInteract(interactable, () => holdInteractable.InternalCancelInteract());
                    }
                    else if (IsValidInteractable(interactable))
                    {
                        SafeInteract(interactable, () => interactable.Interact());
                    }
                    break;
                case actionFrameType.lockedInteract:
                    SafeInteract(interactable, () => interactable.LockedInteract());
                    break;
                case actionFrameType.ability:
                    try
                    {
                        // Safe axe attack
                        if (rightHand?.viewmodel?.viewmodelID == Viewmodel.AXE_Axe)
                        {
                            InteractController.Instance?.TriggerAttack();
                        }

                        // Safe pickupable place
                        if (leftHand is PickupableObjectViewmodel placeholder)
                        {
                            placeholder.TriggerPlace();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Error in ability action: " + ex.Message);
                    }
                    break;
                case actionFrameType.none:
                default:
                    return;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Critical error in TriggerActionFrame: " + ex.Message);
            waitingForInteract = false;
        }
    }

    #region ActionFrame
    /// <summary>
    /// True only for a non-null interactable; any exception during the check counts as invalid.
    /// </summary>
    private bool IsValidInteractable(Interactable interactable)
    {
        try
        {
            return interactable != null && !InteractableNullCheck(interactable);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Validates first, then runs the action and logs any exception instead of letting it reach
    /// TriggerActionFrame.
    /// </summary>
    private void SafeInteract(Interactable interactable, Action interactAction)
    {
        if (!IsValidInteractable(interactable))
        {
            Debug.LogWarning("Attempted to interact with null or invalid interactable");
            return;
        }

        try
        {
            interactAction?.Invoke();
        }
        catch (Exception ex)
        {
            Debug.LogError("Error during interaction with " + interactable.name + ": " + ex.Message);
        }
    }
    
    private bool InteractableNullCheck(Interactable inter)
    {
        if (inter == null)
        {
            Debug.LogWarning("Couldn't interact as there was no active interactable assigned to the viewmodel");
            return true;
        }
        return false;
    }
    #endregion

    public void SetHandSprite(Texture2D sprite, HandType hand) {
        RawImage handRef = GetHandRawImageReference(hand);
        handRef.texture = sprite;
    }

    #region Viewmodels

    /// <summary>
    /// Called with the collection a hand has finished. The hand is cleared only if it still shows
    /// that collection, so a stale call can't drop a newer viewmodel. SortQueue then promotes the
    /// next entry or applies the hand's default. OnRemove is not called on this path.
    /// </summary>
    public void PlayNextViewmodel(ViewmodelCollection collection, HandType hand)
    {
        var handViewmodel = GetHandViewmodelReference(hand);
        if (handViewmodel != null && handViewmodel.viewmodel == collection)
        {
            if (hand == HandType.Right)
            {
                rightHand = null;
            }
            else if (hand == HandType.Left)
            {
                leftHand = null;
            }
        }

        SortQueue(hand);
    }

    public void RemoveViewmodelFromQueue(int index, bool forceRemove = false) {
        RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodel(index), forceRemove);
    }
    
    /// <summary>
    /// A forced removal first looks at the held viewmodels, right before left. On a match it calls
    /// OnRemove, empties the hand, re-sorts, and force-removes a double viewmodel's partner too.
    /// Otherwise, or if nothing held matches, it removes the first matching queued entry, searching
    /// the right queue before the left.
    /// </summary>
    public void RemoveViewmodelFromQueue(ViewmodelCollection collection, bool forceRemove = false)
    {
        if (forceRemove)
        {
            var handViewmodel = GetHandViewmodelReference(HandType.Right);
            if (handViewmodel?.viewmodel == collection)
            {
                handViewmodel.OnRemove();
                rightHand = null;
                SortQueue(HandType.Right);

                if (collection.isDoubleViewmodel)
                    RemoveViewmodelFromQueue(collection.connectedViewmodel, true);
                return;
            }

            handViewmodel = GetHandViewmodelReference(HandType.Left);
            if (handViewmodel?.viewmodel == collection)
            {
                handViewmodel.OnRemove();
                leftHand = null;
                SortQueue(HandType.Left);

                if (collection.isDoubleViewmodel)
                    RemoveViewmodelFromQueue(collection.connectedViewmodel, true);
                return;
            }
        }

        if (TryRemoveFromQueue(rightHandQueue, HandType.Right, collection))
        {
            return;
        }

        TryRemoveFromQueue(leftHandQueue, HandType.Left, collection);
    }

    /// <summary>
    /// Matches by reference and removes only the first occurrence. A double viewmodel's partner is
    /// force-removed, whether it is held or queued, before this hand is re-sorted.
    /// </summary>
    private bool TryRemoveFromQueue(List<ViewmodelCollection> queue, HandType handType, ViewmodelCollection collection)
    {
        var viewmodelToRemove = queue.FirstOrDefault(viewmodel => viewmodel == collection);
        if (viewmodelToRemove != null)
        {
            queue.Remove(viewmodelToRemove);
            if (viewmodelToRemove.isDoubleViewmodel)
                RemoveViewmodelFromQueue(viewmodelToRemove.connectedViewmodel, true);
            SortQueue(handType);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds a collection by index in several steps. It is rejected if the same index is already
    /// held (unless allowAddingEvenIfInhand) or already queued for this hand. With
    /// onlyAddIfHighestPrio it is dropped when something higher waits or is held: a highest of 5
    /// rejects a priority of 3 but accepts 5. forceAdd puts it straight into the hand; otherwise it
    /// is queued and sorted.
    /// </summary>
    public void AddViewmodelToQueue(int index, HandType handType, int keycode = 0, bool onlyAddIfHighestPrio = false, bool allowAddingEvenIfInhand = false, bool forceAdd = false)
    {
        DebugLog($"Trying to add {index} to {handType} hand queue.");
        if (CheckQueueForDuplicates(index, handType, allowAddingEvenIfInhand
        ))
        {
            DebugLog($"Viewmodel {index} already exists in queue or hand.");
            return;
        }

        var viewmodel = GetViewmodel(index);
        if (viewmodel == null)
        {
            return;
        }

        if(onlyAddIfHighestPrio && FindHighestPrio(handType) > GetViewmodel(index).priority)
        {
            return;
        }

        if (keycode != 0)
        {
            DebugLog($"Found Keycode: {keycode}");
            // Held until AssignNewViewmodel builds a Usable or Reusable item viewmodel, which
            // consumes it and resets it to 0. If this viewmodel does not win the sort, the key
            // waits for the next such assignment.
            storedKeyNum = keycode;
        }

        viewmodel=GetViewmodel(index);
        
        if (viewmodel == null)
        {
            DebugLog($"ERROR: Could not find viewmodel for ID: {index}. Skipping add to queue.");
            return;
        }


        // Bypasses the queue. The previously held viewmodel gets no OnRemove and is not requeued;
        // a double viewmodel's partner replaces the other hand's viewmodel the same way.
        if (forceAdd) {
            if (GetHandViewmodelReference(handType) != null) {
                if (handType == HandType.Right) {
                    rightHand = null;
                }
                else if (handType == HandType.Left) {
                    leftHand = null;
                }
            }

            AssignNewViewmodel(handType, viewmodel);
            if (viewmodel.isDoubleViewmodel) {
                HandType secondHandType = (handType == HandType.Left) ? HandType.Right : HandType.Left;
                if (GetHandViewmodelReference(secondHandType) != null) {
                    if (secondHandType == HandType.Right) {
                        rightHand = null;
                    }
                    else if (secondHandType == HandType.Left) {
                        leftHand = null;
                    }
                }

                AssignNewViewmodel(secondHandType, viewmodel.connectedViewmodel);
            }
        }
        else {
            GetViewmodelQueueReference(handType).Add(viewmodel);
            DebugLog($"Successfully added {index} to {handType} hand queue.");
            SortQueue(handType);

            if (viewmodel.isDoubleViewmodel)
            {
                HandType secondHandtype = (handType == HandType.Left) ? HandType.Right : HandType.Left;
                GetViewmodelQueueReference(secondHandtype).Add(viewmodel.connectedViewmodel);
                SortQueue(secondHandtype);
            }
        }
    }

    /// <summary>
    /// Highest priority among the held viewmodel and everything queued for the hand, or 0 when both
    /// are empty. For example, held 2 and queued [4, 1] gives 4.
    /// </summary>
    private int FindHighestPrio(HandType handType)
    {
        List<int> prios = new List<int>();
        GrabsiumViewmodel handViewmodel = GetHandViewmodelReference(handType);
        if (handViewmodel != null) {
            prios.Add(handViewmodel.viewmodel.priority);
        }

        prios.AddRange(GetViewmodelQueueReference(handType).Select(vc => vc.priority));

        return prios.Count > 0 ? prios.Max() : 0;
    }

    /// <summary>
    /// Compares viewmodelIndex, not viewmodelID, against the requested index. The held check is
    /// skipped when allowAddingEvenIfInhand is set, but the queue check always runs. A null held
    /// collection, null queue or null queue item throws, and the outer catch logs it and rethrows,
    /// so the exception leaves AddViewmodelToQueue.
    /// </summary>
    private bool CheckQueueForDuplicates(int index, HandType handType, bool allowAddingEvenIfInhand = false) {
        try {
            GrabsiumViewmodel handViewmodel = GetHandViewmodelReference(handType);
            if (handViewmodel != null) {
                // Check if viewmodel is null first
                if (handViewmodel.viewmodel == null) {
                    Console.WriteLine("ERROR: handViewmodel.viewmodel is null");
                    throw new NullReferenceException($"handViewmodel.viewmodel is null for handType: {handType}");
                }

                Console.WriteLine(
                    $"Comparing viewmodelIDs - handViewmodel ID: {handViewmodel.viewmodel.viewmodelID}, input ID: {index}");

                if (handViewmodel.viewmodel.viewmodelIndex == index) {
                    Console.WriteLine(
                        $"Found matching viewmodel in hand. allowAddingEvenIfInhand: {allowAddingEvenIfInhand}");
                    if (allowAddingEvenIfInhand == false) {
                        Console.WriteLine("Returning true - duplicate found and not allowing adding even if in hand");
                        return true;
                    }
                }
            }

            var queue = GetViewmodelQueueReference(handType);
            if (queue == null) {
                Console.WriteLine("ERROR: GetViewmodelQueueReference returned null");
                throw new NullReferenceException($"GetViewmodelQueueReference returned null for handType: {handType}");
            }

            Console.WriteLine(
                $"Queue reference obtained successfully. Checking {queue.Count()} items in queue");

            // Position counter used only in the log messages.
            int index_2 = 0;
            foreach (var vc in queue) {
                try {
                    if (vc == null) {
                        Console.WriteLine($"ERROR: Queue item at index {index_2} is null");
                        throw new NullReferenceException(
                            $"Queue item at index {index_2} is null for handType: {handType}");
                    }

                    Console.WriteLine($"Checking queue item {index_2}: {vc.viewmodelID} against {index}");

                    if (vc.viewmodelIndex == index) {
                        Console.WriteLine($"Found duplicate in queue at index {index_2}");
                        return true;
                    }

                    index_2++;
                }
                catch (Exception loopEx) {
                    Console.WriteLine($"ERROR processing queue item at index {index_2}: {loopEx.Message}");
                    throw;
                }
            }

            Console.WriteLine("No duplicates found in queue");
            return false;
        }
        catch (Exception ex) {
            Console.WriteLine($"FATAL ERROR in CheckQueueForDuplicates: {ex.GetType().Name}: {ex.Message}");
            Console.WriteLine($"Stack trace: {ex.StackTrace}");
            throw; // Re-throw to see the exception in Unity console
        }
    }

    /// <summary>
    /// Sorts the queue by descending priority and promotes the head only if the hand is empty or
    /// the head is strictly higher, so equal priority never displaces. Example: held 3 and queued
    /// [5, 2] makes 5 held, queue [2], and the 3 gets OnRemove and is dropped. A displaced swim
    /// viewmodel is the exception: while swimming it goes back into the queue so it returns later.
    /// An empty queue with an empty hand gives the right hand its default and the left hand a
    /// transparent image.
    /// </summary>
    private void SortQueue(HandType hand)
    {
        var handViewmodel = GetViewmodelQueueReference(hand);
        GrabsiumViewmodel currentHandViewmodel = GetHandViewmodelReference(hand);
        ViewmodelCollection currentViewmodel = currentHandViewmodel?.viewmodel;

        DebugLog($"Sorting {hand} hand queue.");

        if (handViewmodel.Count > 0)
        {
            // List.Sort is not stable, so entries with equal priority may change order between
            // sorts.
            handViewmodel.Sort((a, b) => b.priority.CompareTo(a.priority));
            var highestPriorityItem = handViewmodel[0];
            // The implicit bool test on the collection is false when it is null, so an empty hand
            // always takes the head.
            if (!currentViewmodel || currentViewmodel.priority < highestPriorityItem.priority)
            {
                handViewmodel.RemoveAt(0);

                currentHandViewmodel?.OnRemove();

                AssignNewViewmodel(hand, highestPriorityItem);
                
                if (input.isSwimming && currentViewmodel) {
                    if (currentViewmodel.viewmodelIndex == ViewmodelIndex.GetViewmodelConstant(Viewmodel.SWIM_Swim)) {
                        handViewmodel.Add(currentViewmodel);
                    }
                }
            }
        } else if (currentViewmodel == null && hand==HandType.Right)
        { 
            DebugLog("There are no viewmodels in righthandQueue and axe isn't held, defaulting to RHV_RightHandDefault.");
            // This re-enters SortQueue through AddViewmodelToQueue; with one item now queued and
            // an empty hand, that call assigns the default.
            AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.RHV_RightHandDefault), HandType.Right);
        } else if (currentViewmodel == null && hand==HandType.Left)
        {
            DebugLog("There are no viewmodels in lefthandQueue, defaulting to transparent texture.");
            leftHandRef.texture = TransparentTexture();
        }
    }
    
    /// <summary>
    /// Builds a new 1×1 texture with alpha 0 on every call, used to blank a RawImage.
    /// </summary>
    Texture2D TransparentTexture()
    {
        Texture2D transparent = new Texture2D(1, 1);
        transparent.SetPixel(0, 0, new Color(0, 0, 0, 0));
        transparent.Apply();
        return transparent;
    }

    #endregion

    #region Handmenu

    /// <summary>
    /// Does nothing when the player's menu is disabled. skipHandMenuIntro is set when the axe,
    /// stigmata or fire hand is held in either hand. AssignNewViewmodel passes it to the
    /// HandMenuViewmodel when that is built, which can be right away or after a later sort. The
    /// menu is queued on the right unless already held; a queued copy is rejected by the duplicate
    /// check.
    /// </summary>
    public void EnableHandMenu() {
        if (PlayerData.instace.handMenuController.canUseMenu == false) return;
        input.triggeringHandMenu = true;
        
        if (HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe)) ||
            HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata)) ||
            HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand))) {
            skipHandMenuIntro = true;
        }
        else {
            skipHandMenuIntro = false;
        }
        
        if (!HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu))) {
            AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu), HandType.Right);
        }
    }

    //to avoid stigmata conflict
    public bool HasHandMenuViewmodel() {
        // True when the axe, stigmata or fire hand is held in either hand; the AV_HandMenu
        // viewmodel itself does not count here.
        if (HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe)) ||
            HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata)) ||
            HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand))) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the menu flags only; any held or queued hand menu viewmodel is left in place.
    /// </summary>
    public void DisableHandMenu() {
        input.triggeringHandMenu = false;
        skipHandMenuIntro = false;
        handMenuOptionType = HandMenuOptionType.None;
    }

    #endregion

    #region Animations

    public void ResetExtraViewmodelAnim()
    {
        extraViewmodelAnim.texture = TransparentTexture();
    }

    #endregion

    #region Viewmodel state handling

    /// <summary>
    /// Builds the GrabsiumViewmodel subclass for the collection's category and puts it in the hand.
    /// Unhandled categories get an AnimationViewmodel. The previous viewmodel is overwritten
    /// without OnRemove; callers that need it call it first. A null collection leaves the hand
    /// unchanged.
    /// </summary>
    private void AssignNewViewmodel(HandType handType, ViewmodelCollection viewmodel)
    {
        GrabsiumViewmodel assignedVM = null;
        if (viewmodel == null) {
            Debug.LogError("Viewmodel was null. returning..");
            return;
        }

        switch (viewmodel.viewmodelCategory)
        {
            case ViewmodelCategory.RightHandViewmodel:
                assignedVM = new RightHandViewmodel(this, viewmodel, handType);
                break;

            case ViewmodelCategory.AnimationViewmodel:
                assignedVM = new AnimationViewmodel(this, viewmodel, handType);
                break;

            case ViewmodelCategory.RandomAnimationViewmodel:
                assignedVM = new RandomAnimationViewmodel(this, viewmodel, handType);
                break;

            case ViewmodelCategory.HoldInteractViewmodel:
                assignedVM = new HoldInteractViewmodel(this, viewmodel, handType);
                break;

            case ViewmodelCategory.ClickInteractViewmodel:
                assignedVM = new ClickInteractViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.UsableItemInteractViewmodel:
                // storedKeyNum is passed in and cleared, so each stored key reaches only one item
                // viewmodel.
                assignedVM = new UsableItemInteractViewmodel(this, viewmodel, handType, storedKeyNum);
                storedKeyNum = 0;
                break;
            case ViewmodelCategory.ReusableItemInteractViewmodel:
                assignedVM = new ReusableItemInteractViewmodel(this, viewmodel, handType, storedKeyNum);
                storedKeyNum = 0;
                break;
            case ViewmodelCategory.SwimViewmodel:
                assignedVM = new SwimViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.AxeViewmodel:
                assignedVM = new AxeViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.DyanmicClickInteractViewmodel:
                assignedVM = new DynamicClickInteractViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.HandMenuViewmodel:
                assignedVM = new HandMenuViewmodel(this, viewmodel, handType, skipHandMenuIntro);
                break;
            case ViewmodelCategory.LadderViewmodel:
                assignedVM = new LadderViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.PickupableObjectViewmodel:
                assignedVM = new PickupableObjectViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.StigmataViewmodel:
                assignedVM = new StigmataViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.FireHandViewmodel:
                assignedVM = new FireHandViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.ActionAnimationViewmodel:
                assignedVM = new ActionAnimationViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.LoopingClickInteractViewmodel:
                assignedVM = new LoopingClickInteractViewmodel(this, viewmodel, handType);
                break;
            case ViewmodelCategory.RibViewmodel:
                assignedVM = new RibViewmodel(this, viewmodel, handType);
                break;
        }
        if (assignedVM == null)
        {
            DebugLog("There's no implementation for " + viewmodel.viewmodelCategory.ToString() +" yet. Defaulting to animationviewmodel");
            assignedVM = new AnimationViewmodel(this, viewmodel, handType);
        }

        if (handType == HandType.Right)
        {
            rightHand = assignedVM;
        }
        else if (handType == HandType.Left)
        {
            leftHand = assignedVM;
        }
    }

    #region Ladder

    /// <summary>
    /// Also locks the viewbob while the forced swim is on, and unlocks it when turned off.
    /// </summary>
    public void DebugSwim(bool isOn) {
        debugSwim = isOn;
        viewbob.lockViewbob = isOn;
    }

    #endregion

    #endregion

    #region Misc

    /// <summary>
    /// Lookup in the map built by PopulateDictionary; logs and returns null for an ID with no
    /// collection.
    /// </summary>
    ViewmodelCollection GetViewmodel(Viewmodel id)
    {
        if (viewmodelDic.TryGetValue(id, out var viewmodel))
        {
            return viewmodel;
        }

        Debug.LogWarning("Viewmodel not found for ID: " + id);
        return null;
    }

    ViewmodelCollection GetViewmodel(int index)
    {
        return ViewmodelIndex.GetViewmodel(index);
    }

    private RawImage GetHandRawImageReference(HandType hand)
    {
        switch (hand)
        {
            case HandType.Right:
                return rightHandRef;
            case HandType.Left:
                return leftHandRef;
            default:
                return null;
        }
    }

    /// <summary>
    /// Only Left and Right map to a hand; any other HandType value gives null, which callers treat
    /// as an empty hand.
    /// </summary>
    private GrabsiumViewmodel GetHandViewmodelReference(HandType hand)
    {
        switch (hand)
        {
            case HandType.Right:
                return rightHand;
            case HandType.Left:
                return leftHand;
            default:
                return null;
        }
    }

    private List<ViewmodelCollection> GetViewmodelQueueReference(HandType hand)
    {
        switch (hand)
        {
            case HandType.Right:
                return rightHandQueue;
            case HandType.Left:
                return leftHandQueue;
            default:
                return null;
        }
    }

    #endregion

    /// <summary>
    /// Only the missing viewbob is handled, by disabling the tick; the other problems are logged
    /// and left as they are.
    /// </summary>
    private void ReferenceChecks()
    {
        if (viewbob == null)
        {
            Debug.LogError("No GrabsiumViewbob assigned to GrabsiumViewmodelController. Disabling viewbob");
            disableViewbob = true;
        }
        if (rightHandRef == null)
        {
            Debug.LogError("No right hand RawImage assigned to GrabsiumViewmodelController. Assign it or die");
        }
        if (leftHandRef == null)
        {
            Debug.LogError("No left hand RawImage assigned to GrabsiumViewmodelController. Assign it or die");
        }
        // Also true when both images are unassigned.
        if (leftHandRef == rightHandRef)
        {
            Debug.LogError("You put one RawImage into both left and right hand on GrabsiumViewmodelController. IDIOT!");
        }
        if (viewmodels == null || viewmodels.Length == 0)
        {
            Debug.LogError("There are no viewmodels assigned to the GrabsiumViewmodelController.");
        }
    }

    public void UpdateViewbobData(HandType handType, ViewbobHandData handData=null)
    {
        viewbob.UpdateViewbobData(handType,handData);
    }

    #region Input Controls


    public void InputViewmodelAdd(ViewmodelCollection viewmodel)
    {
        input.viewmodel = viewmodel;
    }
    /// <summary>
    /// Only resets when the collection being removed is the one input currently names; it then
    /// falls back to the default right hand collection.
    /// </summary>
    public void InputViewmodelRemove(ViewmodelCollection viewmodel)
    {
        if (input.viewmodel == viewmodel)
        {
            input.viewmodel = ViewmodelIndex.GetViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.RHV_RightHandDefault));
        }
    }

    public void InputHover(bool isHovering)
    {
        input.isHovering = isHovering;
    }

    /// <summary>
    /// Walks every HandType value, but only Left and Right can hold a viewmodel, so it matches the
    /// key against at most two hands.
    /// </summary>
    public bool HasKeyNum(int keyNum)
    {
        
        foreach (HandType handPosition in Enum.GetValues(typeof(HandType))){
            if(GetHandViewmodelReference(handPosition)!=null){
                Debug.Log($"viewmodel keynum is {GetHandViewmodelReference(handPosition).keyNum} keynumwanted is {keyNum} bool is {GetHandViewmodelReference(handPosition).keyNum == keyNum}");
                if (GetHandViewmodelReference(handPosition).keyNum == keyNum) return true;
            }
        }
        return false;
    }

    public void InputHoldingStart()
    {
        input.interact = true;
    }

    public void InputHoldingStop()
    {
        input.interact = false;
    }

    /// <summary>
    /// interactClick is true only during these two calls, so each hand sees the click once,
    /// immediately and outside the stepped Update; it is cleared before the next Step.
    /// </summary>
    public void InputInteract()
    {
        input.interactClick = true;
        rightHand?.RecieveInput(input);
        leftHand?.RecieveInput(input);
        input.interactClick = false;
    }

    public void InputLadderData(Vector2 ladderhand, bool lefthandAttached, bool rightHandAttached)
    {
        input.ladderHand = ladderhand;
        input.ladderHandLeftAttached = lefthandAttached;
        input.ladderHandRightAttached =rightHandAttached;
    }

    /// <summary>
    /// Attaching queues the rib or ladder viewmodel on both hands. Detaching only clears the flag
    /// here and queues or removes nothing.
    /// </summary>
    public void AttachedToLadder(bool isAttached, bool isrib = false)
    {
        input.isAttachedToLadder = isAttached;
        if (isAttached)
        {
            if (isrib) {
                AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.McRib), HandType.Left);
                AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.McRib), HandType.Right);
            }
            else {
                AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.LADDER_Ladder), HandType.Left);
                AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.LADDER_Ladder), HandType.Right);
            }
        }
    }

    /// <summary>
    /// Checks the held viewmodels of both hands by index; queued entries do not count.
    /// </summary>
    public bool HasViewmodel(int viewmodelIndex) {
        return (rightHand?.viewmodel.viewmodelIndex == viewmodelIndex || leftHand?.viewmodel.viewmodelIndex == viewmodelIndex);
    }
    /// <summary>
    /// Any value other than Right reads the left hand, and the chosen hand must be holding a
    /// viewmodel.
    /// </summary>
    public Viewmodel GetViewModelState(HandType hand)
    {
        if(hand==HandType.Right) return rightHand.viewmodel.viewmodelID;
        return leftHand.viewmodel.viewmodelID;
    }

    #endregion

    /// <summary>
    /// Looks only at the right hand. Each cast pairs one index with its subclass, so the index
    /// checks must stay in step with the categories those collections use.
    /// </summary>
    public void RetractHandMenu()
    {
        if (rightHand == null) return;
        if (rightHand.viewmodel.viewmodelIndex==ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe)) ((AxeViewmodel)rightHand).ForceUnequip();
        else if (rightHand.viewmodel.viewmodelIndex == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu))((HandMenuViewmodel)rightHand).ForceUnequip();
        else if (rightHand.viewmodel.viewmodelIndex == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand)) ((FireHandViewmodel)rightHand).ForceUnequip();
        else if (rightHand.viewmodel.viewmodelIndex == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata))((StigmataViewmodel)rightHand).ForceUnequip();
        else
            Debug.Log("No Handmenu viewmodel equipped");
    }
    
    /// <summary>
    /// The right hand is checked first, so if both hands hold the same index the right one is
    /// returned.
    /// </summary>
    public GrabsiumViewmodel GetActiveViewmodel(int viewmodel) {
        if (rightHand?.viewmodel.viewmodelIndex == viewmodel) {
            return rightHand;
        }

        if (leftHand?.viewmodel.viewmodelIndex == viewmodel) {
            return leftHand;
        }

        return null;
    }

    /// <summary>
    /// interactHand is only ever set to Left here; when usingleft is false, the interactable keeps
    /// whatever hand it already had.
    /// </summary>
    public void AssignInteractable(Interactable interactable, bool usingleft=false)
    {
        if (usingleft) interactable.interactHand = HandType.Left;
        input.currentInteractable = interactable;
    }

    public void SetKeyNum(int keycode)
    {
        // Zero is ignored, so the previous key stays in input.
        if (keycode == 0) return;
        input.keycode = keycode;
    }

    public void DebugLog(string msg)
    {
        if (doDebugCommands)
        {
            Debug.Log(msg);
        }
    }

    public void SetForceHover(bool inn) {
        input.forceHover = inn;
    }
    
    
    /// <summary>
    /// Adds to the current local position, so repeated calls stack: two calls with (0, 5, 0) move
    /// the hand up 10, and a negated offset undoes one call.
    /// </summary>
    public void SetHandPositionOffset(Vector3 offset, HandType hand) {
        var handTransform = GetHandTransform(hand);
        if (handTransform != null) {
            handTransform.localPosition += offset;
        }
    }

    private Transform GetHandTransform(HandType hand) {
        if (hand == HandType.Left) {
            return leftHandRef.transform;
        }

        if (hand == HandType.Right) { 
            return rightHandRef.transform;
        }
        return null;
    }
}
