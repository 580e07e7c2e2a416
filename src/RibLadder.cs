/*
 * Moves the player's camera up a ladder with a state machine. It starts when something calls
 * AttachPlayer: the camera lerps onto a path inside the box collider, and player control is turned
 * off. While forward input is held, hands alternate. Each hand stroke raises the camera, and after
 * each stroke comes a short pause. At the top, a further forward press lerps the camera to
 * exitPoint and then teleports the player there. Hand progress and grip flags go to
 * GrabsiumViewmodelController every frame.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class RibLadder : MonoBehaviour
{
    // --- Climb settings ---
    [Header("Climb Settings")]
    [SerializeField] private float climbSpeed = 2f;
    /// <summary>
    /// Seconds to wait after a hand finishes its stroke before the other hand becomes active. The
    /// camera does not climb during this time.
    /// </summary>
    [SerializeField] private float ribPauseDuration = 0.4f;

    // --- Attach/Detach ---
    [Header("Attach/Detach Settings")]
    [Tooltip("How long the transition onto the ladder takes.")]
    [SerializeField] private float attachTransitionDuration = 0.4f;
    [Tooltip("How long the transition off the ladder takes.")]
    [SerializeField] private float detachTransitionDuration = 0.4f;
    /// <summary>
    /// Only drawn as a gizmo in local space. The exit position and rotation come from exitPoint.
    /// </summary>
    [Tooltip("The player's position relative to the ladder's center after exiting at the top.")]
    [SerializeField]
    private Vector3 topExitOffset = new Vector3(0f, 1.8f, 0.5f);
    private Vector3 bottomExitOffset = new Vector3(0f, 0f, -0.5f);

    // --- Debug ---
    [Header("Debug")]
    [SerializeField] private bool debug = false;

    // --- Internals ---
    private enum State { NotOnLadder, Attaching, Climbing, RibPause, Detaching }
    private State state = State.NotOnLadder;
    private BoxCollider boxCollider;
    /// <summary>
    /// Called every climbing frame with the camera's 0 to 1 progress up the path.
    /// </summary>
    public UnityEngine.Events.UnityEvent<float> onUpdateT;
    private float ladderCameraProgress; // 0 = bottom, 1 = top
    private float leftHandProgress = 0f; // 0 = fully raised, 1 = lowered
    private float rightHandProgress = 0f;
    private float pauseTimer;
    /// <summary>
    /// Set to 0.5 seconds once attaching ends. A detach can only start after it runs out, so a
    /// player who attaches near the top does not leave at once.
    /// </summary>
    private float autoDetachTimer;
    /// <summary>
    /// Which hands currently grip a rung. These flags are sent to the viewmodel in PushInput.
    /// </summary>
    private bool rightAttached = true;
    private bool leftAttached = false;
    private bool activeHandIsRight = true;
    private Vector3 localTop;
    private Vector3 localBottom;
    /// <summary>
    /// The camera path in the ladder's local space, built by InitLadder.
    /// </summary>
    private Vector3 camTop;
    private Vector3 camBottom;
    private float ladderHeight;
    private Vector3 startPos, targetPos;
    private Quaternion startRot, targetRot;
    private float transitionTimer;
    private OptionsData optionsData;
    public Transform exitPoint;

    private void Start()
    {
        InitLadder();
        optionsData = GameSettings.optionsData;
    }

    /// <summary>
    /// Rebuilds the path after inspector edits so that it and the gizmos stay current in the
    /// editor.
    /// </summary>
    private void OnValidate()
    {
        InitLadder();
    }

    private void OnDrawGizmosSelected()
    {
        // Drawing in local space lets the local offset be passed straight to the gizmo calls.
        Gizmos.matrix = transform.localToWorldMatrix;

        // Draw the calculated top exit position
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(topExitOffset, 0.25f);

        if (boxCollider != null)
        {
            Gizmos.DrawLine(boxCollider.center + new Vector3(0, boxCollider.size.y / 2, 0), topExitOffset);
        }
    }
    #region Update Methods
    private void Update()
    {
        // NotOnLadder has no case, so Update does nothing while the player is off the ladder.
        switch (state)
        {
            case State.Attaching:
                UpdateAttaching();
                break;
            case State.Climbing:
                UpdateClimbing();
                break;
            case State.RibPause:
                UpdateRibPause();
                break;
            case State.Detaching:
                UpdateDetaching();
                break;
        }
    }
    #endregion
    private void OnTriggerEnter(Collider other)
    {
    }

    private void InitLadder()
    {
        boxCollider = GetComponent<BoxCollider>();
        if (!boxCollider) return;

        // Centres of the top and bottom faces of the collider, in local space.
        localTop = boxCollider.center + Vector3.up * (boxCollider.size.y / 2);
        localBottom = boxCollider.center - Vector3.up * (boxCollider.size.y / 2);

        // Example: a collider with center (0,1,0) and size.y 4 gives localTop (0,3,0) and
        // localBottom (0,-1,0). That makes camTop (0,3,0.6) and camBottom (0,0.84,0.6), so
        // ladderHeight is 2.16.
        float amountToAddToBottom = 1.84f;
        float amountToPushForward = 0.6f;
        camTop = new Vector3(localTop.x, localTop.y, localTop.z + amountToPushForward);
        camBottom = new Vector3(localBottom.x, localBottom.y + amountToAddToBottom, localBottom.z + amountToPushForward);
        ladderHeight = Vector3.Distance(camTop, camBottom);
    }

    #region Attach/Detach
    /// <summary>
    /// Entry point. The camera starts at the closest point on the path, not at the bottom, so a
    /// player who grabs mid-ladder starts mid-climb.
    /// </summary>
    public void AttachPlayer()
    {
        ladderCameraProgress = CalculateClosestPointOnLine(transform.TransformPoint(camBottom), transform.TransformPoint(camTop), PlayerData.instace.playerCameraTransform.position);
        startPos = PlayerData.instace.playerCameraTransform.position;
        startRot = PlayerData.instace.playerCameraTransform.rotation;
        targetPos = transform.TransformPoint(Vector3.Lerp(camBottom, camTop, ladderCameraProgress));
        // Faces the camera against the ladder's forward axis, so the player looks at the ladder.
        targetRot = Quaternion.LookRotation(-transform.forward, transform.up);

        // Each attach resets the cycle so the right hand always climbs first.
        activeHandIsRight = true;
        rightAttached = true;
        leftAttached = false;
        rightHandProgress = 0f;
        leftHandProgress = 0f;

        // Turns off movement, interaction and the hand menu, and decouples the camera so this
        // script can move it.
        SetControl(false);
        GrabsiumViewmodelController.Instance.AttachedToLadder(true);
        PushInput();

        transitionTimer = 0f;
        state = State.Attaching;

        if (debug) Debug.Log("[RibLadder] Player attached. Right hand active first.");
    }

    private void StartDetach()
    {
        // Starts from wherever the camera is now, so the exit lerp has no jump.
        startPos = PlayerData.instace.playerCameraTransform.position;
        startRot = PlayerData.instace.playerCameraTransform.rotation;

        Vector3 worldExitPos = transform.TransformPoint(topExitOffset);
        targetPos = exitPoint.position;

        Vector3 exitForward = transform.forward;
        exitForward.y = 0;
        exitForward.Normalize();
        targetRot = exitPoint.rotation;

        transitionTimer = 0f;
        state = State.Detaching;
        GrabsiumViewmodelController.Instance.AttachedToLadder(false);

    }
    private void FinalizeDetach()
    {
        // targetPos is the camera's exit position. Moving it 1.84 along gravity places the player
        // that far below, which is downward under normal gravity.
        PlayerData.instace.playerController.TeleportToPointInstant(targetPos + PlayerData.instace.playerController.Gravity.normalized * 1.84f);
        SetControl(true);
        // Sets the restored camera to face the way exitPoint faces.
        MainCameraMover.instance.SetCameraForward(exitPoint.forward);
        
        // Clearing velocity stops motion from before the climb carrying on after the teleport.
        PlayerData.instace.playerController.ResetVelocity();
        state = State.NotOnLadder;
    }
    #endregion

    #region Updates
    private void UpdateAttaching()
    {
        transitionTimer += Time.deltaTime;
        // With attachTransitionDuration 0.4, t is 0.5 after 0.2 seconds. Clamping keeps the lerp
        // from overshooting on the last frame.
        float t = Mathf.Clamp01(transitionTimer / attachTransitionDuration);

        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPos, targetPos, t);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(startRot, targetRot, t);
        PushInput();

        if (t >= 1f)
        {
            // The climb grace time starts only once the camera has arrived.
            autoDetachTimer = 0.5f;
            state = State.Climbing;
            if (debug) Debug.Log("[RibLadder] Attach complete, starting climb.");
        }
    }

    private void UpdateDetaching()
    {
        transitionTimer += Time.deltaTime;
        float t = Mathf.Clamp01(transitionTimer / detachTransitionDuration);

        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPos, targetPos, t);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(startRot, targetRot, t);

        if (t >= 1f)
        {
            FinalizeDetach();
        }
    }

    private void UpdateClimbing()
    {
        autoDetachTimer -= Time.deltaTime;
        float climbInput = 0f;
        // Only forward stick input above 0.1 counts, and it becomes 1. There is no climbing down.
        climbInput = InputManager.Instance.Input.Player.Move.ReadValue<Vector2>().y > 0.1f ? 1f : 0f; ;

        // Detaching needs the grace time to have run out, forward input held, and progress at the
        // top.
        if (autoDetachTimer <= 0f && climbInput > 0f && ladderCameraProgress >= 1f)
        {
            StartDetach();
            return;
        }

        if (climbInput > 0f)
        {
            // With climbSpeed 2, a hand stroke takes 1 second. Over that second the camera gains
            // 2/ladderHeight of progress, which is about 0.93 for a height of 2.16.
            float handSpeed = climbSpeed / 2 * Time.deltaTime;
            float ladderSpeed = (climbSpeed / ladderHeight) * Time.deltaTime;

            if (activeHandIsRight)
            {
                // The camera only rises while the active hand is mid-stroke, so a stalled hand
                // also stalls the climb.
                if (rightHandProgress < 1f)
                {
                    rightHandProgress += handSpeed;
                    ladderCameraProgress += ladderSpeed;
                }
                rightHandProgress = Mathf.Clamp01(rightHandProgress);

                // When the stroke ends, the other hand grips too, and the pause begins.
                if (rightHandProgress >= 1f)
                {
                    leftAttached = true;
                    PushInput();
                    pauseTimer = 0f;
                    state = State.RibPause;
                }
            }
            else
            {
                if (leftHandProgress < 1f)
                {
                    leftHandProgress += handSpeed;
                    ladderCameraProgress += ladderSpeed;
                }
                leftHandProgress = Mathf.Clamp01(leftHandProgress);

                if (leftHandProgress >= 1f)
                {
                    rightAttached = true;
                    PushInput();
                    pauseTimer = 0f;
                    state = State.RibPause;
                }
            }
        }
        // Progress is clamped and broadcast even on frames with no input, so listeners always get
        // a value.
        ladderCameraProgress = Mathf.Clamp01(ladderCameraProgress);
        onUpdateT?.Invoke(ladderCameraProgress);
        Vector3 camPosLocal = Vector3.Lerp(camBottom, camTop, ladderCameraProgress);
        Vector3 camPosWorld = transform.TransformPoint(camPosLocal);

        // Position eases toward the target at about 10 per second of the remaining gap. Rotation
        // is snapped every frame.
        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(PlayerData.instace.playerCameraTransform.position, camPosWorld, 10 * Time.deltaTime);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.LookRotation(-transform.forward, transform.up);
        PushInput();
    }

    private void UpdateRibPause()
    {
        pauseTimer += Time.deltaTime;
        PushInput();

        // After the pause, control passes to the other hand. Both progresses reset to 0, and the
        // hand that just finished lets go of its rung.
        if (pauseTimer >= ribPauseDuration)
        {
            // Switch hands
            if (activeHandIsRight)
            {
                activeHandIsRight = false;
                rightAttached = false;
                rightHandProgress = 0f;
                leftHandProgress = 0f; // reset next hand to raised
            }
            else
            {
                activeHandIsRight = true;
                leftAttached = false;
                leftHandProgress = 0f;
                rightHandProgress = 0f; // reset next hand
            }

            state = State.Climbing;
            PushInput();
        }
    }

    /// <summary>
    /// left and right should be 1 = closest to head 0 = on ground
    /// </summary>
    private void PushInput()
    {
        // Each value sent takes 1 minus the opposite hand's progress. For example, right progress
        // 0.3 and left 0 send (1, 0.7).
        float rightT = 1f - leftHandProgress;
        float leftT = 1f - rightHandProgress;

        Vector2 combined = new Vector2(rightT, leftT);
        GrabsiumViewmodelController.Instance.InputLadderData(combined,leftAttached,rightAttached);

        // When debug is on, logs only every 30th frame so the console is not flooded.
        if (debug && Time.frameCount % 30 == 0)
        {
            Debug.Log($"[RibLadder] Hand data - Left: {rightT:F2} (attached: {leftAttached}), Right: {leftT:F2} (attached: {rightAttached}), Active: {(activeHandIsRight ? "Right" : "Left")}");
        }
    }
    #endregion

    /// <summary>
    /// Passing false hands the camera to the ladder and blocks movement, interaction and the hand
    /// menu. Passing true undoes all four.
    /// </summary>
    private void SetControl(bool enable)
    {
        PlayerData.instace.canMove = enable;
        PlayerData.instace.canInteract = enable;
        PlayerData.instace.cameraDecoupled = !enable;
        PlayerData.instace.canHandMenu = enable;
    }

    /// <summary>
    /// Projects p onto segment a–b and returns the fraction along it, clamped to 0..1. Example: a
    /// (0,0,0), b (0,2,0), p (1,1.5,0) gives 3/4 = 0.75.
    /// </summary>
    private float CalculateClosestPointOnLine(Vector3 a, Vector3 b, Vector3 p)
    {
        var ab = b - a;
        var t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
        return t;
    }
}
