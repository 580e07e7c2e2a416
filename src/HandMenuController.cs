using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using static OptionsManager;
using UnityEngine.InputSystem;
using DG.Tweening;
using UnityEngine.InputSystem.LowLevel;

/// <summary>
/// Singleton radial hand menu. Holding the HandMenu action opens it, the cursor position picks the
/// nearest enabled option, and releasing the button equips that option.
/// </summary>
public class HandMenuController : MonoBehaviour
{
    private OptionsData optionsData => GameSettings.optionsData;

    public static HandMenuController instance;

    [SerializeField] bool useDebugMessages = false;

    [SerializeField] float holdInteractTime = 0.5f;

    float transitionTimer;

    [SerializeField] float minMouseDistance = 0.3f;

    private float deadzoneTimer = 0f;

    float mouseSpeed = 0.1f;

    float mouseRadius = 1.1f;

    [SerializeField] List<HandMenuOption> menuOptions = new List<HandMenuOption>();

    [Header("Fire Hand Lock")]
    [SerializeField] private bool isFireHandLocked = false;

    bool isMenuEnabled = false;

    public bool canUseMenu = true;

    bool isHolding = false;

    bool preSelection = false;

    float holdTimer = 0f;

    Vector2 mousePos;

    HandMenuOption currentSelectedOption;
    HandMenuOption currentPreSelectedOption;

    [Header("Control feedback")]
    [SerializeField] AnimationCurve sensitivityCurve = AnimationCurve.EaseInOut(0, 0, 1f, 1f);
    [SerializeField] float transitionDuration = 1f; // Time in seconds to complete transition


    // Gamepad selection movement vars
    [Header("Gamepad Settings")]
    [SerializeField] float deadzoneReturnTime = 0.2f;       // Time to wait before drifting back to center
    [SerializeField] float gamepadSelectionThreshold = 0.5f;  // How far stick must move to make selection
    private bool isGamepadSelectionActive = false;             // Flag for active gamepad selection mode
    private HandMenuOption gamepadLockedSelection = null;      // Track explicitly selected option for gamepad stability


    public const string handMenuSpeedMultipler = "HandMenu_Speed";

    bool hasMenuOptions = false;

    bool isPressingMenu;

    [HideInInspector] public bool forceUnqeuip;

    /// <summary>
    /// The first instance wins. Any later instance destroys its whole GameObject, which takes any
    /// other components on it too.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            return;
        }
        else
        {
            Debug.LogError("HandMenuController ALREADY EXISTS, DELETING THIS ONE : " + gameObject.name, this);
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        InitializeSelectedOption();
        CheckHasMenuOptions();
    }

    /// <summary>
    /// Needs InputManager.Instance to exist before this runs. OnDisable removes the same handlers,
    /// so re-enabling never subscribes twice.
    /// </summary>
    void OnEnable()
    {
        InputManager.Instance.Input.Player.HandMenu.started += OnMenuPressed;
        InputManager.Instance.Input.Player.HandMenu.canceled += OnMenuReleased;
    }

    void OnDisable()
    {
        InputManager.Instance.Input.Player.HandMenu.started -= OnMenuPressed;
        InputManager.Instance.Input.Player.HandMenu.canceled -= OnMenuReleased;
    }

    /// <summary>
    /// The viewmodel input's interact flag follows the menu button; release clears it again.
    /// </summary>
    private void OnMenuPressed(InputAction.CallbackContext context)
    {
        GrabsiumViewmodelController.Instance.input.interact = true;
        isPressingMenu = true;
    }

    private void OnMenuReleased(InputAction.CallbackContext context)
    {
        GrabsiumViewmodelController.Instance.input.interact = false;
        isPressingMenu = false;
    }

    private bool lerpControllSens = false;


    /// <summary>
    /// Order matters: the stick writes mousePos first, then the sensitivity ramp runs, then the
    /// hold/release state, then any pending pre-selection, and only then the nearest-option search.
    /// </summary>
    private void Update()
    {
        // Handle gamepad-specific processing
        if (isMenuEnabled && InputManager.Instance.IsGamepad)
        {
            Vector2 gamepadInput = InputManager.Instance.Input.Player.HandMenuNavigation.ReadValue<Vector2>();

            // Gamepad selection logic
            if (gamepadInput.magnitude > gamepadSelectionThreshold)
            {
                // If down input is dominant, force selection of Fire option (Option 0)
                if (gamepadInput.y < -gamepadSelectionThreshold && Mathf.Abs(gamepadInput.x) < gamepadSelectionThreshold * 0.7f)
                {
                    isGamepadSelectionActive = true;
                    gamepadLockedSelection = new HandMenuOption
                    {
                        positionOffset = Vector2.zero, // Use deadzone as fire option position
                        enabled = true,
                        optionType = HandMenuOptionType.None
                    };
                    mousePos = Vector2.zero; // Snap cursor to center (fire option)
                }
                else
                {
                    // Normal directional input - snap to stick position directly
                    mousePos = gamepadInput * 2;
                    isGamepadSelectionActive = true;
                }

                deadzoneTimer = 0f;
            }
            else
            {
                // In deadzone - gradually return to center and eventually deactivate
                deadzoneTimer += Time.deltaTime;

                // Once a selection is locked, the cursor is not drifted back to center, so
                // releasing the button still picks the locked option.
                if (!isGamepadSelectionActive || gamepadLockedSelection == null)
                {
                    if (deadzoneTimer >= deadzoneReturnTime)
                    {
                        mousePos = Vector2.zero;
                    }
                }
            }
        }
        // After the menu closes, DisableMenu sets the sensitivity to 0 and this ramp raises it
        // back to 1 over transitionDuration. With the default EaseInOut curve and 1 s, the value
        // is 0.5 after 0.5 s.
        if (lerpControllSens && MainCameraMover.instance != null)
        {
            transitionTimer += Time.deltaTime;

            // Normalize time to 0-1 range
            float t = Mathf.Clamp01(transitionTimer / transitionDuration);

            // Evaluate the curve at current time
            float curveValue = sensitivityCurve.Evaluate(t);

            // Lerp between start and target using curve value
            MainCameraMover.instance.handMenuSensitivity = Mathf.Lerp(0, 1, curveValue);

            // End transition when duration elapsed
            if (t >= 1f)
            {
                lerpControllSens = false;
                MainCameraMover.instance.handMenuSensitivity = 1f; // Ensure exact final value
                transitionTimer = 0f;
            }
        }
        HandleInputs();

        // preSelection comes from SetPreSelection and is applied once when the menu becomes
        // enabled. If the button was already released, the menu closes on that same frame with the
        // selection applied.
        if (isMenuEnabled && preSelection)
        {
            preSelection = false;
            OnSelectOption(currentPreSelectedOption);

            if (!isHolding)
            {
                HandleInteractRelease();
            }
        }

        // Process mouse/joystick movement for option selection
        if (isMenuEnabled || preSelection)
        {
            ProcessMouseMovement();
        }
    }

    /// <summary>
    /// Initializes the selected option to "None" for no default viewmodel
    /// </summary>
    private void InitializeSelectedOption()
    {
        currentSelectedOption = new HandMenuOption
        {
            positionOffset = Vector2.zero,
            enabled = true,
            optionType = HandMenuOptionType.None
        };

        // Reset gamepad selection state
        isGamepadSelectionActive = false;
        gamepadLockedSelection = null;
    }

    /// <summary>
    /// Main input handling method that delegates to separate processing methods
    /// </summary>
    private void HandleInputs()
    {
        // Check if menu can be interacted with
        bool canOpenMenu = CanOpenHandMenu();

        // This is true on a fresh press: the button is down, no hold has started and the timer is
        // still 0. That press skips the branch below and goes through ProcessInteractHold instead
        // of counting as an ongoing hold.
        bool blockHoldInput = isPressingMenu && !isHolding && holdTimer == 0;

        // While the hand-menu viewmodel is present, holding just follows the button. Releasing it
        // or losing permission closes the menu.
        if (GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu)) && !blockHoldInput)
        {
            isHolding = isPressingMenu && canOpenMenu;
            if (!isHolding)
            {
                holdTimer = 0f;
                if (isMenuEnabled)
                {
                    HandleInteractRelease();
                }
            }
            return;
        }

        // Process hold input to open menu
        if (isPressingMenu && canOpenMenu)
        {
            if (HasCorrectViewmodel())
            {
                ProcessInteractHold();
            }
            return;
        }

        // Handle release to select option and close menu
        if (isHolding)
        {
            HandleInteractRelease();
            return;  // Exit early since we don't need to process mouse movement
        }

        // Reset hold timer when not pressing or holding
        holdTimer = 0f;
    }

    public void CanUseHandMenu(bool canUseHandMenu)
    {
        canUseMenu = canUseHandMenu;
    }

    /// <summary>
    /// Determines if player can open the hand menu based on current game state
    /// </summary>
    private bool CanOpenHandMenu()
    {
        if (!canUseMenu)
        {
            return false;
        }

        // Check if fire hand is locked and trying to interact with non-fire menu options
        if (isFireHandLocked && GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand)))
        {
            if (useDebugMessages)
            {
                ErrorLog.Log("Hand menu blocked: Fire hand is locked", true);
            }
            return false;
        }

        // Skip checks when not looking at an interactable
        if (!PlayerData.instace.lookingAtInteractable)
        {
            return true;
        }

        // Block menu if player is looking at viewmodel being held already
        Interactable interactableViewmodel = GrabsiumViewmodelController.Instance.input.currentInteractable;

        if (interactableViewmodel != null)
        {
            int interactiveViewmodel = interactableViewmodel.GetViewmodel();

            if (interactiveViewmodel == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe) ||
                interactiveViewmodel == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand) ||
                interactiveViewmodel == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata))
            {
                return !GrabsiumViewmodelController.Instance.HasViewmodel(interactiveViewmodel);
            }
        }

        return false;
    }


    /// <summary>
    /// Processes hold input to show hand menu
    /// Call in Update()
    /// </summary>
    private void ProcessInteractHold()
    {
        if (forceUnqeuip)
            return;

        bool isable = true;

        // Can hand menu?
        if (!PlayerData.instace.canHandMenu)
            isable = false;

        // Check if the player has moves to use
        if (isable && !hasMenuOptions)
        {
            isable = false;
        }

        // Check if the player can bring up the hand menu
        if (isable && !CanOpenHandMenu())
        {
            isable = false;
        }

        // Check if the player has a viewmodel that allows the hand menu
        if (isable && !HasCorrectViewmodel())
        {
            isable = false;
        }

        // Can't use hand menu, lock input, handmenu, and close everything off
        if (!isable)
        {
            GrabsiumViewmodelController.Instance.DisableHandMenu();
            return;
        }

        holdTimer += Time.deltaTime;

        // Gamepad opens immediately, mouse/keyboard waits for the hold time
        if (InputManager.Instance.IsGamepad ? !isHolding : holdTimer >= holdInteractTime && !isHolding)
        {
            isHolding = true;
            GrabsiumViewmodelController.Instance.EnableHandMenu();
        }
    }
    

    /// <summary>
    /// Handles releasing interact to select an option and close menu
    /// </summary>
    private void HandleInteractRelease()
    {
        holdTimer = 0f;
        isHolding = false;
        preSelection = false;

        // Reset mouse position
        mousePos = Vector2.zero;

        // Switch to selected option if menu was open
        if (isMenuEnabled)
        {
            DisableMenu();

            // Use gamepad locked selection if available and gamepad is active
            HandMenuOption optionToUse = (InputManager.Instance.IsGamepad && gamepadLockedSelection != null)
                ? gamepadLockedSelection
                : currentSelectedOption;

            // Prevent selecting non-fire options when fire hand is locked
            if (isFireHandLocked && GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand)))
            {
                if (optionToUse.optionType != HandMenuOptionType.Fire && optionToUse.optionType != HandMenuOptionType.None)
                {
                    if (useDebugMessages)
                    {
                        ErrorLog.Log("Cannot switch away from fire hand: Fire hand is locked", true);
                    }
                    // Reset to fire hand selection
                    InitializeSelectedOption();
                    return;
                }
            }

            // A None option matches no case, so nothing is queued.
            RunSelectedOption(optionToUse);
        }

        // Reset gamepad selection state
        InitializeSelectedOption();
    }

    /// <summary>
    /// Processes mouse/joystick movement to select menu options
    /// </summary>
    private void ProcessMouseMovement()
    {
        if (!isHolding)
        {
            return;
        }

        if (!InputManager.Instance.IsGamepad)
        {
            // Mouse movement
            Vector2 mouseMovement = InputManager.Instance.Input.Player.HandMenuNavigation.ReadValue<Vector2>();
            mousePos += mouseMovement * mouseSpeed;

            // Limit to radius
            if (mousePos.magnitude > mouseRadius)
            {
                mousePos = mousePos.normalized * mouseRadius;
            }
        }

        // Update visual representation
        UpdateRadialHandMenu();
    }

    /// <summary>
    /// Updates the selected option based on mouse/joystick position
    /// </summary>
    private void UpdateRadialHandMenu()
    {
        // This uses the device of the active control, not InputManager.IsGamepad, so the two
        // checks can disagree on a given frame.
        bool isGamepadActive = InputManager.Instance.Input.Player.HandMenuNavigation.activeControl?.device is Gamepad;

        if (isGamepadActive)
        {
            // For gamepads, skip all slerp operations and logic
            Vector2 gamepadInput = InputManager.Instance.Input.Player.HandMenuNavigation.ReadValue<Vector2>();

            // If input is in deadzone, stay with current selection (no changes)
            if (gamepadInput.magnitude <= gamepadSelectionThreshold)
            {
                if (gamepadLockedSelection != null)
                {
                    currentSelectedOption = gamepadLockedSelection;

                    if (isMenuEnabled)
                    {
                        OnSelectOption(gamepadLockedSelection);
                    }
                }
                return;
            }

            // Check for down input to select Fire option (Option 0) with threshold logic
            if (gamepadInput.y < -gamepadSelectionThreshold && Mathf.Abs(gamepadInput.x) < gamepadSelectionThreshold * 0.7f)
            {
                // Only switch to fire option if it's explicitly locked via gamepad
                if (gamepadLockedSelection != null && gamepadLockedSelection.optionType == HandMenuOptionType.None)
                {
                    currentSelectedOption = gamepadLockedSelection;

                    if (isMenuEnabled)
                    {
                        OnSelectOption(gamepadLockedSelection);
                    }
                }
                // Otherwise stick to current selection (no change)
                return;
            }
        }
        else
        {
            // For mouse input, use smooth lerp positioning
            mousePos = Vector2.Lerp(mousePos, currentSelectedOption.positionOffset, Time.deltaTime * 2f);
        }

        // Common logic for both mouse and gamepad (normal option selection)
        if (menuOptions.Count == 0 || (!isMenuEnabled && !preSelection))
        {
            return;
        }

        float closestDistance = float.MaxValue;
        // If no option is enabled or reachable, this default leaves the selection unchanged.
        HandMenuOption closestOption = currentSelectedOption;

        foreach (var option in menuOptions)
        {
            if (option.enabled)
            {
                // Skip non-fire options if fire hand is locked
                if (isFireHandLocked && GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand)))
                {
                    if (option.optionType != HandMenuOptionType.Fire && option.optionType != HandMenuOptionType.None)
                    {
                        continue; // Skip this option
                    }
                }
                float distance = Vector2.Distance(mousePos, option.positionOffset);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestOption = option;
                }
            }
        }

        // Only update if the new option is significantly closer
        if (closestOption.optionType != currentSelectedOption.optionType)
        {
            float currentDistance = Vector2.Distance(mousePos, currentSelectedOption.positionOffset);
            float distanceThreshold = isGamepadActive ? minMouseDistance * 0.5f : minMouseDistance;

            // The new option must be closer by a margin: 0.3 for mouse, 0.15 for gamepad. If the
            // current option is 0.8 away, a candidate at 0.45 wins and one at 0.55 does not.
            if (closestDistance < currentDistance - distanceThreshold)
            {
                currentSelectedOption = closestOption;

                // For gamepad: immediately lock selection for stability
                if (isGamepadActive)
                {
                    gamepadLockedSelection = closestOption;
                }

                if (useDebugMessages)
                {
                    ErrorLog.Log("Currented Selected: " + currentSelectedOption.optionType.ToString(), true);
                }

                if (isMenuEnabled)
                {
                    OnSelectOption(closestOption);
                }
                if (preSelection)
                {
                    currentPreSelectedOption = closestOption;
                }

                // Snap position for mouse only (gamepad input is already direct)
                if (!isGamepadActive)
                {
                    // Snapping puts later mouse movement relative to the new option.
                    mousePos = currentSelectedOption.positionOffset;
                }
            }
        }
    }

    /// <summary>
    /// Executes the action for the selected option
    /// </summary>
    private void RunSelectedOption(HandMenuOption option)
    {
        if (useDebugMessages)
        {
            ErrorLog.Log("SELECTED: " + option.optionType.ToString(), true);
        }

        switch (option.optionType)
        {
            case HandMenuOptionType.Axe:
                GrabsiumViewmodelController.Instance.AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe), HandType.Right, 0, false, false, true);
                break;
            case HandMenuOptionType.Fire:
                GrabsiumViewmodelController.Instance.AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand), HandType.Right, 0, false, false, true);
                break;
            case HandMenuOptionType.Visor:
                GrabsiumViewmodelController.Instance.AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata), HandType.Right, 0, false, false, true);
                break;
        }
    }

    /// <summary>
    /// A null option is ignored. The switch adds no per-type behavior yet.
    /// </summary>
    private void OnSelectOption(HandMenuOption option)
    {
        if(option == null)
        {
            return;
        }

        GrabsiumViewmodelController.Instance.setHandMenuViewmodel(option.optionType);


        switch (option.optionType)
        {
            case HandMenuOptionType.Axe:
                break;
            case HandMenuOptionType.Fire:
                break;
            case HandMenuOptionType.Visor:
                break;
        }
    }

    /// <summary>
    /// Checks if player has any weapons equipped that can use the hand menu
    /// </summary>
    private bool HasCorrectViewmodel()
    {
        if (GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.RHV_RightHandDefault)) ||
            GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe)) ||
            GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata)) ||
            GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Locks the fire hand, preventing switching to other options
    /// </summary>
    public void LockFireHand()
    {
        isFireHandLocked = true;
        if (useDebugMessages)
        {
            ErrorLog.Log("Fire hand locked - player cannot switch away", true);
        }
    }

    /// <summary>
    /// Unlocks the fire hand, allowing normal hand menu switching
    /// </summary>
    public void UnlockFireHand()
    {
        isFireHandLocked = false;
        if (useDebugMessages)
        {
            ErrorLog.Log("Fire hand unlocked - normal switching restored", true);
        }
    }

    /// <summary>
    /// Forces equip of fire hand and locks it
    /// </summary>
    public void ForceEquipAndLockFireHand()
    {
        GrabsiumViewmodelController.Instance.AddViewmodelToQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand), HandType.Right, 0, false, false, true);
        LockFireHand();
    }

    /// <summary>
    /// Returns true if fire hand is currently locked
    /// </summary>
    public bool IsFireHandLocked()
    {
        return isFireHandLocked;
    }

    /// <summary>
    /// Sets the state of a specific menu option type (enabled/disabled)
    /// Updates every option of that type and refreshes the menu's animation skin
    /// </summary>
    /// <param name="optionType">The type of menu option to set</param>
    /// <param name="enabled">Whether the option should be enabled (true) or disabled (false)</param>
    public void SetMenuOptionState(HandMenuOptionType optionType, bool enabled)
    {
        // Ignore none menu options("default")
        if (optionType == HandMenuOptionType.None)
        {
            return;
        }

        // Set the state of all options of this type
        for (int i = 0; i < menuOptions.Count; i++)
        {
            if (menuOptions[i].optionType == optionType){
                menuOptions[i].enabled = enabled;
            }
        }

        CheckHasMenuOptions();

        UpdateAnimationSkin();
    }

    /// <summary>
    /// Only Fire and Visor affect the skin; the Axe state is ignored. Fire-only and neither-enabled
    /// both get the same skin.
    /// </summary>
    private void UpdateAnimationSkin() {
        bool useVisor = false;
        bool useFire = false;
        for (int i = 0; i < menuOptions.Count; i++)
        {
            switch (menuOptions[i].optionType) {
                case HandMenuOptionType.Fire:
                    if (!menuOptions[i].enabled) {
                        // Inside the switch, continue moves on to the next loop item, which has
                        // the same effect as break here.
                        continue;
                    }

                    useFire = true;
                    break;
                case HandMenuOptionType.Visor:
                    if (menuOptions[i].enabled) {
                        useVisor = true;
                    }

                    break;
            }
        }

        if (useVisor && useFire) {
            GrabsiumViewmodelController.Instance.RemoveAnimationSkin(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu));
        } else if (useVisor) {
            GrabsiumViewmodelController.Instance.AddAnimationSkin("HandMenuAxeStigmata");
        } else {
            GrabsiumViewmodelController.Instance.AddAnimationSkin("HandMenuAxe");
        }
    }

    private void CheckHasMenuOptions()
    {
        // This gates ProcessInteractHold. None entries never count as usable options.
        hasMenuOptions = menuOptions.Any(m => m.optionType != HandMenuOptionType.None && m.enabled);
    }

    public void SetPreSelection(bool value)
    {
        preSelection = value;
    }

    /// <summary>
    /// Enables hand menu and freezes player input
    /// </summary>
    public void EnableMenu()
    {
        if (!PlayerSpeed.HasAdjuster(handMenuSpeedMultipler))
        {
            PlayerSpeed.AddAdjuster(handMenuSpeedMultipler, 1);
        }

        PlayerSpeed.SetAdjusterValue(handMenuSpeedMultipler, 0.2f);

        lerpControllSens = false;
        MainCameraMover.instance.handMenuSensitivity = 1;
        transitionTimer = 0;

        PlayerData.instace.canInteract = false;
        PlayerData.instace.canRotate = false;

        InGameMenuManager.Instance.SetCanPauseGame(false);

        isMenuEnabled = true;

        // Reset gamepad selection state when menu opens
        isGamepadSelectionActive = false;
        gamepadLockedSelection = null;
    }

    /// <summary>
    /// Disables hand menu and returns player input
    /// </summary>
    public void DisableMenu()
    {
        if (!PlayerSpeed.HasAdjuster(handMenuSpeedMultipler))
        {
            PlayerSpeed.AddAdjuster(handMenuSpeedMultipler, 1);
        }

        PlayerSpeed.SetAdjusterValue(handMenuSpeedMultipler, 1f);

        MainCameraMover.instance.handMenuSensitivity = 0;
        lerpControllSens = true;

        PlayerData.instace.canRotate = true;
        transitionTimer = 0;
        
        PlayerData.instace.canInteract = true;

        InGameMenuManager.Instance.SetCanPauseGame(true);

        isMenuEnabled = false;

        GrabsiumViewmodelController.Instance.DisableHandMenu();
    }
}
