/*
 * A climbable ladder that turns the vertical extent of its box collider into a top and bottom
 * point, then derives from them a list of hand-hold steps, a camera path set out from the ladder
 * face, and two exit points. Walking into the trigger, or calling AttachPlayer or
 * AttachPlayerFromLadder, turns off player controls and starts a state machine that Update
 * advances through Attaching, OnLadder and Detaching. On the ladder, vertical move input moves a 0
 * to 1 progress value along the camera path, and the two hands leapfrog between steps; their
 * screen heights are fed to GrabsiumViewmodelController. Detaching eases the camera to an exit,
 * then teleports the player there and restores controls. Player state is read and written through
 * PlayerData.instace throughout.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.Splines;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class GenericLadder : MonoBehaviour
{
    [BoxGroup("Ladder Properties")]
    [Tooltip("Distance between steps on the ladder")]
    [SerializeField, Range(0.01f, 20f)] private float stepDistance = 0.5f;
    
    [BoxGroup("Ladder Properties")]
    [Tooltip("How far the player stands from the ladder when climbing")]
    [SerializeField] private float distanceFromLadder = 0.6f;
    
    [BoxGroup("Ladder Properties")]
    [Tooltip("Y offset of steps")]
    [SerializeField] private float stepOffset;

    [BoxGroup("Ladder Properties")]
    [Space(5)]
    [Tooltip("Exit point when player reaches the top of the ladder")]
    [SerializeField] private Vector3 topExitPoint;
    
    [BoxGroup("Ladder Properties")]
    [Tooltip("Exit point when player reaches the bottom of the ladder")]
    [SerializeField] private Vector3 bottomExitPoint;
    
    [BoxGroup("Ladder Properties")]
    [SerializeField]
    private bool isWooden = false;

    [BoxGroup("Ladder Properties")]
    [SerializeField]
    private LadderType ladderType;
    
    [BoxGroup("Movement Parameters")]
    [Space(10)]
    [Tooltip("Speed of camera movement while on ladder")]
    [SerializeField] private float cameraLerpSpeed = 10;
    
    [BoxGroup("Movement Parameters")]
    [Tooltip("Speed at which the player climbs the ladder")]
    [SerializeField] private float climbSpeed = 1;

    [BoxGroup("Movement Parameters")]
    [Tooltip("Can the player exit the ladder by reaching the top-most position")]
    [SerializeField] private bool canExitBottom = true;

    [BoxGroup("Movement Parameters")]
    [Tooltip("Can the player exit the ladder by reaching the bottom-most position")]
    [SerializeField] private bool canExitTop = true;

    [BoxGroup("Movement Parameters")]
    [Tooltip("Can the player jump off the ladder by pressing the jump button")]
    [SerializeField] private bool canJumpOffLadder = true;

    [BoxGroup("Movement Parameters")]
    [Tooltip("Is the player able to attach to the ladder by walking into it")]
    [SerializeField] private bool attachByInteract;
    
    [BoxGroup("Movement Parameters")]
    [ShowIf(nameof(attachByInteract))]
    [SerializeField] private List<GenericInteractable> genericInteractables;

    [BoxGroup("Transition Parameters")]
    [Space(10)]
    [Tooltip("Duration of the attach to ladder animation")]
    [SerializeField] private float attachTransitionDuration = 0.5f;
    
    [BoxGroup("Transition Parameters")]
    [Tooltip("Duration of the detach from ladder animation")]
    [SerializeField] private float detachTransitionDuration = 0.5f;
    
    [BoxGroup("Transition Parameters")]
    [Tooltip("Cooldown before player can automatically detach from ladder")]
    [SerializeField] private float ladderAutoDetachCooldown = 0.5f;

    [Foldout("Hand Animation")]
    [BoxGroup("Hand Animation/Settings")]
    [Tooltip("Time it takes for hands to move to a new position")]
    [SerializeField] private float handMoveDuration = 0.3f;
    
    [Foldout("Hand Animation")]
    [BoxGroup("Hand Animation/Settings")]
    [Tooltip("When going up or down your hands are higher or lower by this number")]
    [SerializeField] private float directionalHandOffset = 0.3f;
    
    [Foldout("Hand Animation")]
    [BoxGroup("Hand Animation/Settings")]
    [Tooltip("Compensation value to fix hand animation sync (positive value)")]
    [SerializeField] private float handCompensation = 0.05f;
    
    [Foldout("Hand Animation")]
    [BoxGroup("Hand Animation/Settings")]
    [Tooltip("Animation curve for hand movement")]
    [SerializeField] private AnimationCurve handMovementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    
    [Foldout("Hand Animation")]
    [BoxGroup("Hand Animation/Settings")]
    [Tooltip("Displays Debug Hand Positions")]
    [SerializeField] private bool debug = false;

    #region Viewmodel offset

    [Foldout("Hand Animation")] [BoxGroup("Viewmodel rotation offset")]
    public Vector2 clampAngle = new Vector2(5f, 5f);

    /// <summary>
    /// While true, both hand rects get a zero offset and GetRotationOffset is never called.
    /// </summary>
    public bool disableTempFreelook = true;
    /// <summary>
    /// Selects which gizmo callback draws: true draws always through OnDrawGizmos, false only while
    /// selected.
    /// </summary>
    public bool viewDebugWithoutSelection;
    
    public bool noMarginFix = true;

    #endregion

    #region FMOD

    /// <summary>
    /// enterLadder plays on attach, exitLadder when a detach starts, grabLadder when a hand reaches
    /// its step, and releaseLadder when an attached hand leaves one.
    /// </summary>
    [BoxGroup("FMOD")] [SerializeField] private EventReference enterLadder;
    [BoxGroup("FMOD")] [SerializeField] private EventReference exitLadder;
    [BoxGroup("FMOD")] [SerializeField] private EventReference grabLadder;
    [BoxGroup("FMOD")] [SerializeField] private EventReference releaseLadder;

    #endregion

    #region Events

    /// <summary>
    /// StartDetach invokes at most one of these, matching the exit it chooses; a mid-ladder exit
    /// invokes neither.
    /// </summary>
    [BoxGroup("Events")] [SerializeField] private UnityEvent onDetachBottom;
    [BoxGroup("Events")] [SerializeField] private UnityEvent onDetachTop;

    /// <summary>
    /// Invoked with the clamped progress at the end of each climbing frame, but not on the frame a
    /// detach starts, nor during either transition.
    /// </summary>
    [BoxGroup("Events")]
    public UnityEvent<float> onUpdateProgress = new UnityEvent<float>();
    /// <summary>
    /// Receives the progress at the moment a detach begins, before the exit point is chosen.
    /// </summary>
    [BoxGroup("Events")]
    public UnityEvent<float> onStartDetach = new UnityEvent<float>();

    #endregion

    #region Private Vars

    /// <summary>
    /// Moves NotOnLadder to Attaching in the attach methods, Attaching to OnLadder when the
    /// transition ends, OnLadder to Detaching in StartDetach, and back to NotOnLadder in
    /// FinalizeDetach.
    /// </summary>
    private enum LadderState
    {
        NotOnLadder,
        Attaching,
        OnLadder,
        Detaching
    }

    private LadderState currentState = LadderState.NotOnLadder;

    private BoxCollider boxCollider;
    private OptionsData optionsData;

    /// <summary>
    /// Assumed camera height above the feet: it raises the bottom camera point, ends step
    /// generation early, and converts between feet and camera positions when detaching.
    /// </summary>
    private float playerHeight = 1.84f;

    #region Ladder Points

    /// <summary>
    /// These points are all in the ladder's local space and pass through TransformPoint at each
    /// use, so they follow the ladder if it moves or scales.
    /// </summary>
    private Vector3 localTopLadderPoint;
    private Vector3 localBottomLadderPoint;
    private Vector3 localTopExitPoint;
    private Vector3 localBottomExitPoint;
    private Vector3 cameraPositionTop;
    private Vector3 cameraPositionBottom;
    /// <summary>
    /// Progress gained per second at full input.
    /// </summary>
    private float normalizedClimbSpeed;
    /// <summary>
    /// 0 places the camera at cameraPositionBottom and 1 at cameraPositionTop.
    /// </summary>
    private float ladderProgress;
    private float transitionTimer;
    private float autoDetachTimer;

    #endregion

    #region Transition Vars

    /// <summary>
    /// Shared by the attach and detach transitions; each overwrites them before setting its state.
    /// </summary>
    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 targetPosition;
    private Quaternion targetRotation;
    /// <summary>
    /// Feet position that FinalizeDetach teleports to; the detach camera target sits playerHeight
    /// above it.
    /// </summary>
    private Vector3 detachPosition;

    #endregion

    #region Hand Animation

    /// <summary>
    /// Local-space holds ordered from the top of the ladder downward, so a higher index is a lower
    /// step.
    /// </summary>
    private List<Vector3> ladderSteps = new List<Vector3>();

    /// <summary>
    /// For each hand the target is the step it is holding or moving to, the last is the step it
    /// left, and the current is the interpolated local position; attached is false while moving.
    /// </summary>
    private Vector3 leftHandTargetPos;
    private Vector3 rightHandTargetPos;

    private Vector3 lastLeftHandPos;
    private Vector3 lastRightHandPos;

    private Vector3 leftHandCurrentPos;
    private Vector3 rightHandCurrentPos;

    private bool leftHandAttached;
    private bool rightHandAttached;

    private float leftHandMoveTimer;
    private float rightHandMoveTimer;

    /// <summary>
    /// Always 1 or -1 and starts upward; it keeps the last non-zero input, so hands stay biased in
    /// that direction after input stops.
    /// </summary>
    private float lastmoveDirection = 1;

    #endregion

    #region Viewmodel teleportation offset
    
    /// <summary>
    /// Captured when attaching finishes as the baseline for the freelook offset.
    /// </summary>
    private Quaternion initialCameraRotation;
    private Vector3 initialForward;
    
    private RenderTexture cameraRenderTexture;
    private Camera playerCamera;
    /// <summary>
    /// Start at 320 by 180, the same grid GetRotationOffset snaps to, until
    /// DetectRenderTextureDimensions replaces them.
    /// </summary>
    private float actualRenderWidth = 320;
    private float actualRenderHeight = 180;

    #endregion

    #endregion

    private void Start()
    {
        if (isWooden)
            ladderType = LadderType.Wood;
        InitializeLadder();
    }

    #region Updates

    private void Update()
    {
        // No per-frame work happens until an attach sets a state.
        if (currentState == LadderState.NotOnLadder)
            return;

        switch (currentState)
        {
            case LadderState.Attaching:
                UpdateAttaching();
                break;
            case LadderState.OnLadder:
                UpdateLadderClimbing();
                break;
            case LadderState.Detaching:
                UpdateDetaching();
                break;
        }
    }

    /// <summary>
    /// Recomputes the points and steps whenever inspector values change, so the gizmos follow
    /// edits.
    /// </summary>
    private void OnValidate() => InitializeLadder();

    private void OnTriggerEnter(Collider other)
    {
        // Ignores the trigger while attaching, climbing or detaching, so an attach cannot restart
        // mid-transition.
        if (currentState != LadderState.NotOnLadder) return;
        
        // Check if the collider is the player
        if (other.CompareTag("Player") && !attachByInteract)
        {
            AttachPlayer();
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (viewDebugWithoutSelection)
            return;
        RenderGizmos();
    }

    private void OnDrawGizmos()
    {
        if (!viewDebugWithoutSelection)
            return;
        RenderGizmos();
    }
    
    /// <summary>
    /// Draws whatever InitializeLadder last cached; steps in red, ladder ends in yellow, exits and
    /// camera path in green.
    /// </summary>
    private void RenderGizmos()
    {
        if (!boxCollider)
            boxCollider = GetComponent<BoxCollider>();

        if (!boxCollider || stepDistance < 0.05f)
            return;

        // Draw ladder points
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.TransformPoint(localTopLadderPoint), 0.2f);
        Gizmos.DrawSphere(transform.TransformPoint(localBottomLadderPoint), 0.2f);

        // Draw ladder steps
        Gizmos.color = Color.red;
        foreach (var step in ladderSteps)
        {
            Gizmos.DrawSphere(transform.TransformPoint(step), 0.1f);
        }

        // Draw camera path
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.TransformPoint(localBottomExitPoint), 0.05f);
        Gizmos.DrawSphere(transform.TransformPoint(localTopExitPoint), 0.05f);
        Gizmos.DrawLine(transform.TransformPoint(cameraPositionTop), transform.TransformPoint(cameraPositionBottom));
    }

    /// <summary>
    /// Caches the player camera, then reads the size of its render texture, or the screen size when
    /// it has none.
    /// </summary>
    private void DetectRenderTextureDimensions()
    {
        if (playerCamera == null)
            playerCamera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();

        // Only a cached texture still assigned to the camera stops the work; with no texture, the
        // screen size is read again on every call, so window resizes are picked up.
        if (cameraRenderTexture != null && cameraRenderTexture == playerCamera.targetTexture) return; // Already detected

        if (playerCamera != null)
        {
            if (playerCamera.targetTexture != null)
            {
                // Get dimensions from render texture
                cameraRenderTexture = playerCamera.targetTexture;
                actualRenderWidth = cameraRenderTexture.width;
                actualRenderHeight = cameraRenderTexture.height;
            }
            else
            {
                // Using default screen size
                actualRenderWidth = Screen.width;
                actualRenderHeight = Screen.height;
            }
        }
    }
    
    /// <summary>
    /// Puts the right hand on the step nearest a point half a unit below the camera and the left
    /// hand one step lower, or one higher when the right is on the last step. For example with
    /// steps at 3.5, 3.0 and 2.5 and the camera at 3.6, the point is 3.1, the right hand takes 3.0
    /// and the left 2.5. With one step both hands share it; with none, no hand state changes.
    /// </summary>
    private void InitializeHandPositions()
    {
        Vector3 currentPos = PlayerData.instace.playerCameraTransform.position - (transform.up * 0.5f); //Account for "balcony" bellow player
        float distanceDifference = float.MaxValue;
        int currentTargetStep = 0;

        for (int i = 0; i < ladderSteps.Count; i++)
        {
            float distance = Vector3.Distance(transform.TransformPoint(ladderSteps[i]), currentPos);
            if (distance < distanceDifference)
            {
                distanceDifference = distance;
                currentTargetStep = i;
            }
        }

        if (ladderSteps.Count > 0)
        {
            rightHandTargetPos = ladderSteps[currentTargetStep];
            rightHandCurrentPos = rightHandTargetPos;
            lastRightHandPos = rightHandTargetPos;
            rightHandAttached = true;

            int nextStepIndex = currentTargetStep + 1;
            if (nextStepIndex >= ladderSteps.Count)
                nextStepIndex = currentTargetStep - 1;

            if (nextStepIndex >= 0 && nextStepIndex < ladderSteps.Count)
                leftHandTargetPos = ladderSteps[nextStepIndex];
            else
                leftHandTargetPos = ladderSteps[currentTargetStep]; // Fallback

            leftHandCurrentPos = leftHandTargetPos;
            lastLeftHandPos = leftHandTargetPos;
            leftHandAttached = true;
        }
    }

    #endregion
    
    #region Initialize & Generate

    /// <summary>
    /// Derives every cached point from the collider, so it must run before any attach, gizmo or
    /// step lookup uses them.
    /// </summary>
    private void InitializeLadder()
    {
        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null) return;

        // Calculate local points
        localTopLadderPoint = boxCollider.center;
        localBottomLadderPoint = boxCollider.center;
        // Top and bottom are the collider centre plus or minus half its height, in local units
        // before the transform's scale.
        localBottomLadderPoint.y -= boxCollider.size.y / 2f;
        localTopLadderPoint.y += boxCollider.size.y / 2f;

        // Generate steps
        GenerateLadderSteps();

        // Setup transition points
        localBottomExitPoint = localBottomLadderPoint + bottomExitPoint;
        localTopExitPoint = localTopLadderPoint + topExitPoint;
        // The top camera point gets no height added, so at progress 1 the camera is level with the
        // top of the collider, while the bottom one is raised by playerHeight.
        cameraPositionTop = new Vector3(localTopLadderPoint.x, localTopLadderPoint.y, localTopLadderPoint.z + distanceFromLadder);
        cameraPositionBottom = new Vector3(localBottomLadderPoint.x, localBottomLadderPoint.y + playerHeight, localBottomLadderPoint.z + distanceFromLadder);

        // Measured in world space. For example a 5-unit collider at unit scale gives a path 5
        // minus 1.84, or 3.16 units, so climbSpeed 1 yields about 0.32 progress per second and a
        // full climb takes about 3.2 seconds.
        float climbDistance = Vector3.Distance(transform.TransformPoint(cameraPositionBottom), transform.TransformPoint(cameraPositionTop));
        normalizedClimbSpeed = climbSpeed / climbDistance;

        optionsData = GameSettings.optionsData;
        
        DetectRenderTextureDimensions();
    }

    /// <summary>
    /// Walks down from the top point in stepDistance increments and stops before a step would fall
    /// within playerHeight minus 0.5 of the bottom. With top 4, bottom 0 and spacing 0.5 it adds
    /// 3.5, 3.0, 2.5, 2.0 and 1.5, then stops because 1.5 minus 0.5 minus 1.34 is below 0. The top
    /// point itself is never a step.
    /// </summary>
    private void GenerateLadderSteps()
    {
        float currentY = localTopLadderPoint.y;
        ladderSteps.Clear();

        float bottomY = localBottomLadderPoint.y;
        float targetEarlyCutOff = playerHeight - 0.5f;

        while (currentY - stepDistance - targetEarlyCutOff > bottomY)
        {
            currentY -= stepDistance;
            ladderSteps.Add(new Vector3(
                localTopLadderPoint.x,
                currentY + stepOffset,
                localTopLadderPoint.z
            ));
        }
    }

    #endregion

    #region State Machine Methods
    
    /// <summary>
    /// Public entry that neither checks the current state nor the held viewmodel; it snaps the
    /// camera's progress onto the path, so the transition moves straight to the nearest point on
    /// it.
    /// </summary>
    public void AttachPlayer()
    {
        if (genericInteractables != null)
        {
            foreach (var g in genericInteractables)
            {
                g.CanInteract = false;
            }
        }
        FootStepsController.Instance?.DisableLandSounds();
        AudioManager.PlayOneShot(enterLadder);
        
        DetectRenderTextureDimensions();
        SetPlayerControlState(false);
        // Projects the camera onto the path; a player standing above or below its ends is clamped
        // to 1 or 0.
        ladderProgress = CalculateClosestPointOnLine(
            transform.TransformPoint(cameraPositionBottom), 
            transform.TransformPoint(cameraPositionTop), 
            PlayerData.instace.playerCameraTransform.position);

        startPosition = PlayerData.instace.playerCameraTransform.position;
        startRotation = PlayerData.instace.playerCameraTransform.rotation;

        targetPosition = transform.TransformPoint(Vector3.Lerp(
            cameraPositionBottom, 
            cameraPositionTop, 
            ladderProgress));
        // The camera sits on the ladder's forward side, so looking along its negative forward
        // faces the rungs.
        targetRotation = Quaternion.LookRotation(-transform.forward, transform.up);

        // Must run before the state becomes Attaching, as climbing frames assume both hand targets
        // hold steps.
        InitializeHandPositions();

        currentState = LadderState.Attaching;
        transitionTimer = 0f;

        GrabsiumViewmodelController.Instance.AttachedToLadder(true);

        if (debug)
            Debug.Log($"Attaching player to Ladder {gameObject.name}.", gameObject);
    }

    /// <summary>
    /// Returns false when the left hand is null, and true when either hand's viewmodel is in the
    /// UsableItemInteractViewmodel category.
    /// </summary>
    private bool HasBannedViewmodel()
    {
        if (GrabsiumViewmodelController.Instance.leftHand == null)
            return false;
        
        if (GrabsiumViewmodelController.Instance.leftHand.viewmodel.viewmodelCategory == ViewmodelCategory.UsableItemInteractViewmodel ||
            GrabsiumViewmodelController.Instance.rightHand.viewmodel.viewmodelCategory == ViewmodelCategory.UsableItemInteractViewmodel)
            return true;
        
        return false;
    }

    /// <summary>
    /// Same sequence as AttachPlayer, but refuses to attach while HasBannedViewmodel returns true.
    /// </summary>
    public void AttachPlayerFromLadder()
    {
        if (HasBannedViewmodel()) return;

        if (genericInteractables != null)
        {
            foreach (var g in genericInteractables)
            {
                g.CanInteract = false;
            }
        }
        FootStepsController.Instance?.DisableLandSounds();
        AudioManager.PlayOneShot(enterLadder);
        
        DetectRenderTextureDimensions();
        SetPlayerControlState(false);
        ladderProgress = CalculateClosestPointOnLine(
            transform.TransformPoint(cameraPositionBottom), 
            transform.TransformPoint(cameraPositionTop), 
            PlayerData.instace.playerCameraTransform.position);

        startPosition = PlayerData.instace.playerCameraTransform.position;
        startRotation = PlayerData.instace.playerCameraTransform.rotation;

        targetPosition = transform.TransformPoint(Vector3.Lerp(
            cameraPositionBottom, 
            cameraPositionTop, 
            ladderProgress));
        targetRotation = Quaternion.LookRotation(-transform.forward, transform.up);

        InitializeHandPositions();

        currentState = LadderState.Attaching;
        transitionTimer = 0f;

        GrabsiumViewmodelController.Instance.AttachedToLadder(true);

        if (debug)
            Debug.Log($"Attaching player to Ladder {gameObject.name}.", gameObject);
    }

    /// <summary>
    /// Chooses the exit: the top exit above 0.9 progress unless the backward key from the options
    /// is held, the bottom exit below 0.1, otherwise a drop from 0.3 in front of the camera. So a
    /// jump at 0.95 with backward held, or at 0.5, takes the free drop. The backward key is read
    /// with the legacy Input API.
    /// </summary>
    private void StartDetach()
    {
        onStartDetach?.Invoke(ladderProgress);
        AudioManager.PlayOneShot(exitLadder);

        // Determine detach point
        if (ladderProgress > 0.9f && !Input.GetKey((KeyCode)optionsData.control_backwards))
        {
            onDetachTop?.Invoke();
            detachPosition = transform.TransformPoint(localTopExitPoint);
        }
        else if (ladderProgress < 0.1f)
        {
            onDetachBottom?.Invoke();
            detachPosition = transform.TransformPoint(localBottomExitPoint);
        }
        else
        {
            // Free jump or manual exit
            detachPosition = PlayerData.instace.playerCameraTransform.position + transform.forward * 0.3f - new Vector3(0, playerHeight, 0);
        }

        startPosition = PlayerData.instace.playerCameraTransform.position;
        startRotation = PlayerData.instace.playerCameraTransform.rotation;

        // Placing the camera playerHeight above the feet target makes the end of the transition
        // match the view after the teleport.
        targetPosition = detachPosition + new Vector3(0, playerHeight, 0);

        // Keep horizontal rotation only
        var forward = PlayerData.instace.playerCameraTransform.forward;
        forward.y = 0;
        forward.Normalize();
        targetRotation = Quaternion.LookRotation(forward);

        currentState = LadderState.Detaching;
        transitionTimer = 0f;

        GrabsiumViewmodelController.Instance.AttachedToLadder(false);
    }

    /// <summary>
    /// Teleports the feet to the chosen exit, hands control back, turns the view toward the ladder
    /// and clears leftover velocity, then leaves the state machine idle.
    /// </summary>
    private void FinalizeDetach()
    {
        PlayerData.instace.playerController.TeleportToPointInstant(detachPosition);
        SetPlayerControlState(true);
        
        MainCameraMover.instance.SetCameraForward(-transform.forward);
        
        PlayerData.instace.playerController.ResetVelocity();

        currentState = LadderState.NotOnLadder;
        if (attachByInteract)
        {
            foreach (var g in genericInteractables)
            {
                if (g != null)
                    g.CanInteract = true;
            }
        }
    }

    /// <summary>
    /// A single switch for movement, interaction, the hand menu and camera coupling, so attach and
    /// detach always flip them together.
    /// </summary>
    private void SetPlayerControlState(bool enableControls)
    {
        PlayerData.instace.canMove = enableControls;
        PlayerData.instace.canInteract = enableControls;
        PlayerData.instace.cameraDecoupled = !enableControls;
        PlayerData.instace.canHandMenu = enableControls;
    }

    #endregion

    #region State Updates

    /// <summary>
    /// Linear position and spherical rotation blend over attachTransitionDuration; with a duration
    /// of 0 the first positive deltaTime gives infinity, which clamps to 1 and finishes at once.
    /// </summary>
    private void UpdateAttaching()
    {
        transitionTimer += Time.deltaTime;
        float t = Mathf.Clamp01(transitionTimer / attachTransitionDuration);

        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPosition, targetPosition, t);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);

        if (t >= 1)
        {
            currentState = LadderState.OnLadder;
            // The auto-detach cooldown starts only when the player is fully on the ladder.
            autoDetachTimer = ladderAutoDetachCooldown;
            initialCameraRotation = PlayerData.instace.playerCameraTransform.rotation;
            initialForward = PlayerData.instace.playerCameraTransform.forward;
        }
    }

    /// <summary>
    /// Each frame reads input, advances progress, then moves the camera before the hands, since the
    /// hand search and screen projection use the new camera pose.
    /// </summary>
    private void UpdateLadderClimbing()
    {
        DetectRenderTextureDimensions();
        
        float moveDirection = 0;
        autoDetachTimer -= Time.deltaTime;

        // When input starts a detach, the rest of the frame is skipped, so the detach blends from
        // the pose left by the previous frame.
        if (HandleClimbingInput(ref moveDirection))
            return;

        // Update progress
        ladderProgress += moveDirection * normalizedClimbSpeed * Time.deltaTime;
        ladderProgress = Mathf.Clamp01(ladderProgress);
        
        if (debug)
            Debug.Log("Progress is : " + ladderProgress.ToString());
        if (moveDirection != 0)
            lastmoveDirection = moveDirection > 0 ? 1 : -1;

        UpdateCameraPosition();
        UpdateHandPositions(moveDirection);
        
        onUpdateProgress?.Invoke(ladderProgress);
    }

    /// <summary>
    /// Returns true once it has started a detach. Stick values within 0.1 of zero count as no
    /// input. The end exits need progress exactly 0 or 1, which the clamp produces after reaching
    /// an end, while a jump press detaches at any progress.
    /// </summary>
    private bool HandleClimbingInput(ref float moveDirection)
    {
        var input = InputManager.Instance.Input.Player;
        Vector2 move = input.Move.ReadValue<Vector2>();
        bool moveUp = move.y > 0.1f;
        bool moveDown = move.y < -0.1f;

        if (moveUp)
        {
            moveDirection += 1f;
            if (ladderProgress == 1f && autoDetachTimer < 0 && canExitTop)
            {
                StartDetach();
                return true;
            }
        }

        if (moveDown)
        {
            moveDirection -= 1f;
            if (ladderProgress == 0f && autoDetachTimer < 0 && canExitBottom)
            {
                StartDetach();
                return true;
            }
        }

        if (input.Jump.WasPressedThisFrame() && canJumpOffLadder)
        {
            StartDetach();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The position is smoothed toward the progress point, but the rotation is overwritten every
    /// frame, which keeps the view locked to the ladder.
    /// </summary>
    private void UpdateCameraPosition()
    {
        // Lerp camera position
        Vector3 targetPos = transform.TransformPoint(Vector3.Lerp(
            cameraPositionBottom, 
            cameraPositionTop, 
            ladderProgress));
        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(
            PlayerData.instace.playerCameraTransform.position, 
            targetPos, 
            cameraLerpSpeed * Time.deltaTime);

        // Lock rotation
        Quaternion targetRot = Quaternion.LookRotation(-transform.forward, transform.up);
        PlayerData.instace.playerCameraTransform.rotation = targetRot;
    }

    /// <summary>
    /// Turns the camera's rotation away from the baseline into pixel offsets using render size
    /// divided by field of view. For example a 180-pixel-high target with a 60 degree field gives 3
    /// pixels per degree, so 2 degrees of pitch is 6 pixels. The result is rounded to multiples of
    /// render size over 320 by 180, such as 4 pixels at 1280 by 720.
    /// </summary>
    private Vector2 GetRotationOffset()
    {
        MainCameraMover.instance.ForceHandleMouseLook(clampAngle.y, clampAngle.x, initialForward);

        var handCamera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        Quaternion deltaRotation = Quaternion.Inverse(initialCameraRotation) * handCamera.transform.rotation;
        
        Vector3 euler = deltaRotation.eulerAngles;
        float pitch = Mathf.DeltaAngle(0, euler.x); // Vertical rotation
        float yaw = Mathf.DeltaAngle(0, euler.y); // Horizontal rotation
        
        float verticalRatio = actualRenderHeight / handCamera.fieldOfView;
        float horizontalRatio = actualRenderWidth / (handCamera.fieldOfView * handCamera.aspect);
        float pixelXOffset = -yaw * horizontalRatio;
        float pixelYOffset = pitch * verticalRatio;
        
        // Snap to the low resolution pixel grid to avoid UI jitter
        float pixelScaleX = actualRenderWidth / 320f;
        float pixelScaleY = actualRenderHeight / 180f;
        float roundedX = Mathf.Round(pixelXOffset / pixelScaleX) * pixelScaleX;
        float roundedY = Mathf.Round(pixelYOffset / pixelScaleY) * pixelScaleY;
        
        Debug.Log(new Vector2(roundedX, roundedY));
        return new Vector2(roundedX, roundedY);
    }

    /// <summary>
    /// The right hand retargets first, skipping the left hand's step, then the left skips the
    /// right's new step, so with two or more steps the hands never share a hold and they leapfrog
    /// as the camera moves.
    /// </summary>
    private void UpdateHandPositions(float currentMoveDirection)
    {
        Vector3 nextRightTarget = FindClosestStepForHand(leftHandTargetPos);
        if (rightHandTargetPos != nextRightTarget)
        {
            rightHandMoveTimer = 0f;
            lastRightHandPos = rightHandTargetPos;
            rightHandTargetPos = nextRightTarget;
            if (rightHandAttached)
                AudioManager.PlayOneShot(releaseLadder);
            rightHandAttached = false;
        }

        Vector3 nextLeftTarget = FindClosestStepForHand(rightHandTargetPos);
        if (leftHandTargetPos != nextLeftTarget)
        {
            leftHandMoveTimer = 0f;
            lastLeftHandPos = leftHandTargetPos;
            leftHandTargetPos = nextLeftTarget;
            if (leftHandAttached)
                AudioManager.PlayOneShot(releaseLadder);
            leftHandAttached = false;
        }

        UpdateHandMovement(ref rightHandCurrentPos, rightHandTargetPos,
            lastRightHandPos, ref rightHandMoveTimer, ref rightHandAttached);
        UpdateHandMovement(ref leftHandCurrentPos, leftHandTargetPos,
            lastLeftHandPos, ref leftHandMoveTimer, ref leftHandAttached);

        // Calculate screen positions
        var handCamera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        
        // The compensation is applied only to these projected copies, not to the stored hand
        // positions.
        Vector3 rightCalculate = rightHandCurrentPos;
        Vector3 leftCalculate = leftHandCurrentPos;
        
        if (currentMoveDirection > 0)
        {
            rightCalculate += (-transform.up * handCompensation);
            leftCalculate += (-transform.up * handCompensation);
        }
        else if (currentMoveDirection < 0)
        {
            rightCalculate += transform.up * handCompensation;
            leftCalculate += transform.up * handCompensation;
        }
        
        Vector2 normalizedHandPositions = Vector2.zero;
        // Packs vertical screen fractions, right hand in x and left in y, with 0 at the bottom; a
        // screen y of 90 on a 180-pixel target gives 0.5.
        normalizedHandPositions.x = handCamera.WorldToScreenPoint(transform.TransformPoint(rightCalculate)).y /
                                    actualRenderHeight;
        normalizedHandPositions.y = handCamera.WorldToScreenPoint(transform.TransformPoint(leftCalculate)).y /
                                    actualRenderHeight;
        
        Vector2 offset;
        if (!disableTempFreelook)
            offset = GetRotationOffset();
        else
            offset = Vector2.zero;
        // Both hand rects get the same offset, so freelook shifts the pair together.
        GrabsiumViewmodelController.Instance.RightHand.rectTransform.anchoredPosition = offset;
        GrabsiumViewmodelController.Instance.LeftHand.rectTransform.anchoredPosition = offset;

        GrabsiumViewmodelController.Instance.InputLadderData(normalizedHandPositions, rightHandAttached, leftHandAttached);

        if (debug)
        {
            Debug.Log($"Hand Input: {normalizedHandPositions} | RenderTexture: {actualRenderWidth}x{actualRenderHeight}");
            ScreenDebugDraw.DrawCircle((Vector2)(handCamera.WorldToScreenPoint(transform.TransformPoint(rightHandCurrentPos)) * 6),
                50, Color.red);
            ScreenDebugDraw.DrawCircle((Vector2)(handCamera.WorldToScreenPoint(transform.TransformPoint(leftHandCurrentPos)) * 6),
                50, Color.blue);
            ScreenDebugDraw.DrawCircle((Vector2)(handCamera.WorldToScreenPoint(transform.TransformPoint(rightCalculate)) * 6),
                40, Color.green);
            ScreenDebugDraw.DrawCircle((Vector2)(handCamera.WorldToScreenPoint(transform.TransformPoint(leftCalculate)) * 6),
                40, Color.yellow);
        }
    }

    /// <summary>
    /// Needs at least one step, as indexing an empty list throws. The search point is the camera
    /// moved ahead by directionalHandOffset and back by handCompensation; with the defaults that is
    /// 0.25 above the camera when climbing and 0.25 below when descending.
    /// </summary>
    private Vector3 FindClosestStepForHand(Vector3 otherHandPos)
    {
        Vector3 closestStep = ladderSteps[0];
        float closestDistance = float.MaxValue;
        Vector3 compenstationOffset = Vector3.zero;

        if (lastmoveDirection > 0)
            compenstationOffset = -transform.up * handCompensation;
        else if (lastmoveDirection < 0)
            compenstationOffset = transform.up * handCompensation;
        
        Vector3 cameraHeight = PlayerData.instace.playerCameraTransform.position +
                               (transform.up * lastmoveDirection * directionalHandOffset) + compenstationOffset;

        foreach (var step in ladderSteps)
        {
            // Unity's Vector3 equality is approximate, so a step matching the other hand's target
            // is skipped; with a single step, step 0 is returned.
            if (step == otherHandPos) continue;

            // This local hides the stepDistance field and holds the distance from this step to the
            // search point.
            float stepDistance = Vector3.Distance(transform.TransformPoint(step), cameraHeight);
            if (stepDistance < closestDistance)
            {
                closestStep = step;
                closestDistance = stepDistance;
            }
        }

        return closestStep;
    }

    /// <summary>
    /// A hand that has arrived follows its target directly. A moving hand eases from lastPos along
    /// handMovementCurve and plays the ladder and grab sounds once when handMoveDuration has passed.
    /// </summary>
    private void UpdateHandMovement(ref Vector3 currentPos, Vector3 targetPos,
        Vector3 lastPos, ref float moveTimer, ref bool attached)
    {
        if (attached)
        {
            currentPos = targetPos;
            return;
        }

        moveTimer += Time.deltaTime;
        float t = handMovementCurve.Evaluate(moveTimer / handMoveDuration);
        currentPos = Vector3.Lerp(lastPos, targetPos, t);

        // Once the duration passes, the grab sounds play, the hand is marked attached, and from
        // the next frame it follows its target directly.
        if (moveTimer > handMoveDuration)
        {
            if (!attached)
            {
                FootStepsController.Instance.LadderSound(ladderType);
                AudioManager.PlayOneShot(grabLadder);
            }

            attached = true;
            moveTimer = 0f;
        }
    }

    /// <summary>
    /// Mirrors UpdateAttaching over detachTransitionDuration, but hands over to FinalizeDetach
    /// instead of the climbing state.
    /// </summary>
    private void UpdateDetaching()
    {
        transitionTimer += Time.deltaTime;
        float t = Mathf.Clamp01(transitionTimer / detachTransitionDuration);

        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPosition, targetPosition, t);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);

        if (t >= 1)
        {
            FinalizeDetach();
        }
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Returns the clamped fraction of the segment nearest to the point. For example from (0,1,0)
    /// to (0,4,0), the point (0,2.5,0.6) gives 1.5 times 3 over 9, or 0.5. A zero-length segment
    /// returns 0.
    /// </summary>
    private float CalculateClosestPointOnLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 lineDirection = lineEnd - lineStart;
        float lineLengthSquared = lineDirection.sqrMagnitude;
        if (lineLengthSquared < Mathf.Epsilon) return 0;

        return Mathf.Clamp01(
            Vector3.Dot(point - lineStart, lineDirection) / lineLengthSquared
        );
    }

    #endregion
    
    /// <summary>
    /// Public setters so UnityEvents or other scripts can switch individual exit routes at runtime.
    /// </summary>
    public void ChangeCanExitLadderTop(bool canExit)
    {
        canExitTop = canExit;
    }
    
    public void ChangeCanExitLadderBottom(bool canExit)
    {
        canExitBottom = canExit;
    }
    
    public void ChangeCanExitLadderJump(bool canExit)
    {
        canJumpOffLadder = canExit;
    }

    /// <summary>
    /// Restores only interaction when the ladder goes away; movement, the hand menu and camera
    /// coupling keep whatever state they had.
    /// </summary>
    private void OnDisable()
    {
        PlayerData.instace.canInteract = true;
    }

    private void OnDestroy()
    {
        PlayerData.instace.canInteract = true;
    }
}
