/*
 * Turns a spline into a climbable ladder: the first knot is the bottom, the last knot is the top,
 * and steps are placed along the spline at a fixed spacing. A Player-tagged object entering the
 * collider is moved onto the spline and climbs it with the forward and backward keys. A four-state
 * machine driven from Update runs attach, climb and detach; attach and detach share the timer and
 * the start and target pose fields, blending the player camera between them. While climbing,
 * ladderProgress (0 at the bottom, 1 at the top) drives the camera pose, the choice of exit and
 * the hand animation. InitializeLadder must run before a climb, since it fills the step lists, the
 * exit points and the normalized speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;
using FMODUnity;
using FMOD.Studio;
using NaughtyAttributes;

/// <summary>
/// Both required components are fetched in InitializeLadder; contact with the box collider through
/// OnTriggerEnter is what starts a climb.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SplineContainer))]
public class GenericSplineLadder : MonoBehaviour
{
    [BoxGroup("Ladder Properties")]
    [Tooltip("Prefab to use for the ladder steps")]
    [SerializeField] private GameObject ladderStep;

    [BoxGroup("Ladder Properties")]
    [Tooltip("Y offset of steps")]
    [SerializeField] private float stepOffset;

    [BoxGroup("Ladder Properties")]
    [Tooltip("Distance between steps on the ladder")]
    [SerializeField] private float stepDistance = 0.5f;

    [BoxGroup("Gravity Settings")]
    [Tooltip("Gravity direction applied when exiting at the bottom of the ladder (will be normalized and multiplied by 32)")]
    [Space(10)]
    [SerializeField] private Vector3 startPointGravityDirection = new Vector3(0, -1, 0);

    [BoxGroup("Gravity Settings")]
    [Tooltip("Gravity direction applied when exiting at the top of the ladder (will be normalized and multiplied by 32)")]
    [SerializeField] private Vector3 endPointGravityDirection = new Vector3(0, -1, 0);

    [BoxGroup("Ladder Properties")]
    [Tooltip("Exit point when player reaches the top of the ladder")]
    [Space(5)]
    [SerializeField] private Vector3 topExitPoint;

    [BoxGroup("Ladder Properties")]
    [Tooltip("Exit point when player reaches the bottom of the ladder")]
    [SerializeField] private Vector3 bottomExitPoint;

    [BoxGroup("Ladder Properties")]
    [Tooltip("How far the player stands from the ladder when climbing")]
    [SerializeField] private float distanceFromLadder = 0.6f;

    [BoxGroup("Movement Parameters")]
    [Tooltip("Speed of camera movement while on ladder")]
    [Space(10)]
    [SerializeField] private float cameraLerpSpeed = 10f;

    [BoxGroup("Movement Parameters")]
    [Tooltip("Speed at which the player climbs the ladder")]
    [SerializeField] private float climbSpeed = 1f;

    [BoxGroup("Transition Parameters")]
    [Tooltip("Duration of the attach to ladder animation")]
    [Space(10)]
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
    [SerializeField] private AnimationCurve handMovementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Foldout("Hand Animation")]
    [BoxGroup("Hand Animation/Settings")]
    [Tooltip("Displays Debug Hand Positions")]
    [SerializeField] private bool debug = false;

    [Foldout("Hand Animation")]
    [BoxGroup("Viewmodel rotation offset")]
    public Vector2 clampAngle = new Vector2(5f, 5f);
    /// <summary>
    /// When true, GetRotationOffset is skipped, so ForceHandleMouseLook is not called and both hand
    /// images keep a zero anchored offset.
    /// </summary>
    public bool disableTempFreelook = true;
    public bool noMarginFix = true;

    /// <summary>
    /// Invoked every climbing frame with the clamped ladderProgress, including frames without
    /// input.
    /// </summary>
    public UnityEngine.Events.UnityEvent<float> onUpdateProgress = new UnityEngine.Events.UnityEvent<float>();

    // FMOD
    [BoxGroup("FMOD")]
    [SerializeField]
    private EventReference enterLadder;

    [BoxGroup("FMOD")]
    [SerializeField]
    private EventReference exitLadder;

    [BoxGroup("FMOD")]
    [SerializeField]
    private EventReference grabLadder;

    [BoxGroup("FMOD")]
    [SerializeField]
    private EventReference releaseLadder;

    /// <summary>
    /// The cycle is NotOnLadder, then Attaching, then OnLadder, then Detaching, then back to
    /// NotOnLadder. Only OnTriggerEnter leaves NotOnLadder, and only FinalizeDetach returns to it.
    /// </summary>
    private enum LadderState { NotOnLadder, Attaching, OnLadder, Detaching }
    private LadderState currentState = LadderState.NotOnLadder;

    private BoxCollider boxCollider;
    private SplineContainer splineCont;
    private OptionsData optionsData;

    /// <summary>
    /// All four points are in this transform's local space and come from InitializeLadder.
    /// </summary>
    private Vector3 localTopLadderPoint;
    private Vector3 localBottomLadderPoint;
    private Vector3 localTopExitPoint;
    private Vector3 localBottomExitPoint;
    private Vector3 cameraPositionTop;
    private Vector3 cameraPositionBottom;
    /// <summary>
    /// Used to raise the bottom camera point and to lift the detach target above the exit point,
    /// against gravity.
    /// </summary>
    private float playerHeight = 1.84f;

    /// <summary>
    /// Progress per second, derived from climbSpeed and the spline length.
    /// </summary>
    private float normalizedClimbSpeed;
    /// <summary>
    /// Normalized spline parameter, set by the nearest-point search on attach, then clamped to 0..1
    /// while climbing. StartDetach uses 0.1 and 0.9 as its exit thresholds.
    /// </summary>
    private float ladderProgress;

    /// <summary>
    /// Shared by the attach and detach transitions; each one resets it to zero before switching
    /// state.
    /// </summary>
    private float transitionTimer;
    private float autoDetachTimer;
    /// <summary>
    /// Start and target poses for whichever transition is running. AttachPlayer and StartDetach
    /// overwrite them, and UpdateAttaching and UpdateDetaching read them.
    /// </summary>
    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 targetPosition;
    private Quaternion targetRotation;

    private Vector3 detachPosition;
    /// <summary>
    /// Holds the player's BonusOrientationSharpness value from before a detach, so it can be
    /// restored afterwards.
    /// </summary>
    private float gravitySharpness;

    // IK Animation variables
    private Vector3 leftHandTargetPos;
    /// <summary>
    /// Hand positions are in ladder-local space, like ladderStepsPos. Target is the step a hand is
    /// heading to, last is where it left from, and current is the eased point between them.
    /// </summary>
    private Vector3 rightHandTargetPos;
    private Vector3 lastLeftHandPos;
    private Vector3 lastRightHandPos;
    private Vector3 leftHandCurrentPos;
    private Vector3 rightHandCurrentPos;
    /// <summary>
    /// False while a hand is travelling to a new step; set back to true by UpdateHandMovement when
    /// the move time has elapsed.
    /// </summary>
    private bool leftHandAttached = false;
    private bool rightHandAttached = false;
    private float leftHandMoveTimer = 0f;
    private float rightHandMoveTimer = 0f;

    /// <summary>
    /// The three data lists are parallel, with one entry per step at the same index. Positions are
    /// local, while tangent and up are stored exactly as the container evaluates them.
    /// </summary>
    List<Vector3> ladderStepsPos = new List<Vector3>();
    List<Vector3> ladderStepsTangent = new List<Vector3>();
    List<Vector3> ladderStepsUp = new List<Vector3>();
    List<GameObject> spawnedStepObjects = new List<GameObject>();

    /// <summary>
    /// Keeps the sign of the last non-zero input, starting at 1, so hands still lean up or down
    /// while the player is standing still.
    /// </summary>
    float lastmoveDirection = 1;

    /// <summary>
    /// Captured when attaching completes; GetRotationOffset measures look rotation relative to
    /// them.
    /// </summary>
    private Quaternion initialCameraRotation;
    private Vector3 initialCameraForward;

    private void Start()
    {
        // Also runs from OnValidate, so steps, exits and speed are rebuilt whenever inspector
        // values change.
        InitializeLadder();
    }

    private void Update()
    {
        // Nothing is driven until a player attaches.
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

    private void OnValidate()
    {
        // In edit mode this only refreshes the cached points and step lists used by the gizmos,
        // because steps are spawned only while playing.
        InitializeLadder();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Ignores further contacts while any transition or climb is in progress, so a player
        // cannot attach twice.
        if (currentState != LadderState.NotOnLadder)
            return;

        if (other.CompareTag("Player"))
        {
            AttachPlayer();
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Gizmos draw the data cached by the last InitializeLadder, so they show nothing new until
        // OnValidate or Start has run.
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        if (boxCollider == null || stepDistance < 0.05f)
            return;

        // Draw Key Points
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.TransformPoint(localTopLadderPoint), 0.2f);
        Gizmos.DrawSphere(transform.TransformPoint(localBottomLadderPoint), 0.2f);

        // Draw Ladder Step Positions
        Gizmos.color = Color.red;
        foreach (Vector3 step in ladderStepsPos)
        {
            Gizmos.DrawSphere(transform.TransformPoint(step), 0.1f);
        }

        // Draw Ladder Surface Directions
        Gizmos.color = Color.yellow;
        for (int i = 0; i < ladderStepsPos.Count; i++)
        {
            Vector3 worldStepPos = transform.TransformPoint(ladderStepsPos[i]);
            // Each line runs from a step along its stored up vector for distanceFromLadder, which
            // shows where the camera will sit.
            Vector3 normalOffset = ladderStepsUp[i] * distanceFromLadder;
            Gizmos.DrawLine(worldStepPos, worldStepPos + normalOffset);
        }

        // Draw Exit Points
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.TransformPoint(localBottomExitPoint), 0.05f); // Bottom exit
        Gizmos.DrawSphere(transform.TransformPoint(localTopExitPoint), 0.05f); // Top exit

        // Draw Gravity Directions
        // Bottom exit gravity
        Gizmos.color = Color.cyan;
        Vector3 startGravity = transform.TransformDirection(startPointGravityDirection.normalized);
        Vector3 bottomExitWorld = transform.TransformPoint(localBottomExitPoint);
        Gizmos.DrawRay(bottomExitWorld, startGravity * 2f);
        Gizmos.DrawSphere(bottomExitWorld + startGravity * 2f, 0.1f);

        // Top exit gravity
        Gizmos.color = Color.magenta;
        Vector3 endGravity = transform.TransformDirection(endPointGravityDirection.normalized);
        Vector3 topExitWorld = transform.TransformPoint(localTopExitPoint);
        Gizmos.DrawRay(topExitWorld, endGravity * 2f);
        Gizmos.DrawSphere(topExitWorld + endGravity * 2f, 0.1f);
    }

    /// <summary>
    /// Stick the front hand to the closest point
    /// </summary>
    private void InitializeHandPositions()
    {
        // The reference point sits half a unit below the camera along the ladder's up, which is
        // roughly hand height.
        Vector3 playerPos = PlayerData.instace.playerCameraTransform.position - transform.up * 0.5f;
        float closestDist = float.MaxValue;
        int closestStepIndex = 0;

        // Find the closest step to the player
        for (int i = 0; i < ladderStepsPos.Count; i++)
        {
            float dist = Vector3.Distance(transform.TransformPoint(ladderStepsPos[i]), playerPos);
            if (dist < closestDist)
            {
                closestDist = dist;
                closestStepIndex = i;
            }
        }

        // With no generated steps, the hand fields keep their previous values and no hand is
        // marked attached.
        if (ladderStepsPos.Count > 0)
        {
            // Initialize right hand at closest step
            rightHandTargetPos = ladderStepsPos[closestStepIndex];
            rightHandCurrentPos = rightHandTargetPos;
            lastRightHandPos = rightHandTargetPos;
            rightHandAttached = true;

            // Initialize left hand at next step if available
            int nextStep = closestStepIndex + 1;
            // The left hand takes the next step up, or the previous one when the right hand is on
            // the last step. For example, with six steps and index 5 closest, the left hand goes
            // to 4; with a single step, both hands share step 0.
            if (nextStep >= ladderStepsPos.Count)
            {
                nextStep = closestStepIndex - 1;
            }
            if (nextStep >= 0 && nextStep < ladderStepsPos.Count)
            {
                leftHandTargetPos = ladderStepsPos[nextStep];
            }
            else
                leftHandTargetPos = ladderStepsPos[closestStepIndex];

            leftHandCurrentPos = leftHandTargetPos;
            lastLeftHandPos = leftHandTargetPos;
            leftHandAttached = true;
        }
    }
    /// <summary>
    /// Reads the knot ends, regenerates the steps, derives the exit and camera points, and converts
    /// climbSpeed into progress per second. It returns early without changes if either required
    /// component is missing.
    /// </summary>
    private void InitializeLadder()
    {
        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            return;
        }

        splineCont = GetComponent<SplineContainer>();
        if (splineCont == null)
        {
            return;
        }

        // The spline's direction defines up: the last knot is the top (progress 1) and the first
        // knot is the bottom (progress 0).
        BezierKnot lastPoint = splineCont.Spline.ToArray()[splineCont.Spline.ToArray().Length - 1];
        BezierKnot firstPoint = splineCont.Spline.ToArray()[0];

        localTopLadderPoint = lastPoint.Position;
        localBottomLadderPoint = firstPoint.Position;

        // Create Ladder Steps and store their Positions and Normals
        GenerateLadderSteps();

        // Exit points are the knot ends shifted by the inspector offsets, all in local space.
        localBottomExitPoint = localBottomLadderPoint + bottomExitPoint;
        localTopExitPoint = localTopLadderPoint + topExitPoint;

        // Both points are pushed out by distanceFromLadder along local z; only the bottom point is
        // also raised by playerHeight.
        cameraPositionTop = new Vector3(
            localTopLadderPoint.x, localTopLadderPoint.y,
            localTopLadderPoint.z + distanceFromLadder
        );

        cameraPositionBottom = new Vector3(
            localBottomLadderPoint.x, localBottomLadderPoint.y + playerHeight,
            localBottomLadderPoint.z + distanceFromLadder
        );

        // Dividing by length makes climb speed independent of ladder size; a zero-length spline
        // would divide by zero here.
        float splineLength = splineCont.Spline.GetLength();
        normalizedClimbSpeed = climbSpeed / splineLength;

        // Supplies the key codes that HandleClimbingInput and StartDetach read.
        optionsData = GameSettings.optionsData;
    }

    /// <summary>
    /// Walks backward from the spline length in stepDistance decrements, recording one step per
    /// pass and spawning a step object when playing.
    /// </summary>
    void GenerateLadderSteps()
    {
        // Calculate the length of the spline
        float length = splineCont.Spline.GetLength();

        // Initialize loop variable
        float space = length;

        // Clear existing lists
        ladderStepsPos.Clear();
        ladderStepsTangent.Clear();
        ladderStepsUp.Clear();

        // Delete existing step objects
        if (Application.isPlaying)
        {
            // Only spawned objects are destroyed; in edit mode nothing was spawned, so only the
            // lists are reset.
            ClearExistingSteps();
        }

        // Set start and end offsets
        float startOffset = 0f;

        // Validate stepDistance
        stepDistance = Mathf.Clamp(stepDistance, 0.05f, 50f);

        // Calculate step positions and spawn objects
        while (space - stepDistance - startOffset > 0)
        {
            // The loop stops before either end, so no step lies on a knot. t works out to 1 -
            // space/length: with length 2 and spacing 0.5, space goes 1.5, 1.0, 0.5, giving t =
            // 0.25, 0.5, 0.75; at 0.5 the condition 0.5 - 0.5 > 0 fails.
            space -= stepDistance;

            // Calculate the normalized point on the spline
            float t = Mathf.InverseLerp(length, 0f, space);

            // Sample the spline
            splineCont.Evaluate(t, out float3 position, out float3 tangent, out float3 up);

            // World space position of the sample
            Vector3 worldPosition = (Vector3)position;

            // Convert world position into local space and store
            Vector3 localPosition = transform.InverseTransformPoint(worldPosition);
            // Positions are stored locally so they remain valid when the ladder object moves;
            // every consumer converts them back with TransformPoint.
            ladderStepsPos.Add(localPosition);

            // Store the tangent and up direction
            ladderStepsTangent.Add((Vector3)tangent);
            ladderStepsUp.Add((Vector3)up);

            // Spawn the ladder step during playtime
            if (Application.isPlaying && ladderStep != null)
            {
                // Step objects are created only in play mode, and only when a prefab is assigned.
                SpawnLadderStep(worldPosition, tangent, up);
            }
        }
    }

    /// <summary>
    /// Parents a copy of the step prefab to the ladder, raises it by stepOffset along world up, and
    /// orients its forward along the tangent with the spline up as its up.
    /// </summary>
    void SpawnLadderStep(Vector3 worldPosition, Vector3 tangent, Vector3 up)
    {
        if (!Application.isPlaying)
            return;

        GameObject stepObject = Instantiate(ladderStep, transform);
        // The name suffix is the count before adding, giving 0, 1, 2 and so on in spawn order.
        stepObject.name = "LadderStep_" + spawnedStepObjects.Count;

        // Apply position
        stepObject.transform.position = worldPosition;
        // The offset is world up, not the spline up, so it stays vertical even on tilted ladders.
        stepObject.transform.position += Vector3.up * stepOffset;

        // Calculate Rotation
        Vector3 tangentNormalized = tangent.normalized;
        Vector3 upNormalized = up.normalized;

        // Create Rotation
        Quaternion rotation = Quaternion.LookRotation(tangentNormalized, upNormalized);
        stepObject.transform.rotation = rotation;

        // Add to list
        spawnedStepObjects.Add(stepObject);
    }

    /// <summary>
    /// Destroys every tracked step object and empties the tracking list; it does nothing outside
    /// play mode.
    /// </summary>
    void ClearExistingSteps()
    {
        if (!Application.isPlaying)
            return;

        // Destroy existing step objects
        for (int i = spawnedStepObjects.Count - 1; i >= 0; i--)
        {
            // Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (spawnedStepObjects[i] != null)
            {
                Destroy(spawnedStepObjects[i]);
            }
        }
        spawnedStepObjects.Clear();
    }

    /// <summary>
    /// Plays the enter sound, takes control away from the player, locates the nearest spline point
    /// and sets up the attach transition toward it.
    /// </summary>
    public void AttachPlayer()
    {
        AudioManager.PlayOneShot(enterLadder);
        // With cameraDecoupled set, the camera transform can be positioned directly by this script
        // in every state after this one.
        SetPlayerControlState(false);

        // Find nearest point on spline
        SplineUtility.GetNearestPoint(splineCont.Spline, transform.InverseTransformPoint(PlayerData.instace.playerCameraTransform.position), out float3 positionOut, out ladderProgress);
        // The nearest-point search ran in the spline's local space, and its normalized t became
        // ladderProgress.
        Debug.Log(ladderProgress);

        // Set start state
        startPosition = PlayerData.instace.playerCameraTransform.position;
        startRotation = PlayerData.instace.playerCameraTransform.rotation;

        // Calculate target state
        Vector3 normalPoint = (Vector3)SplineUtility.EvaluatePosition(splineCont.Spline, ladderProgress);
        Vector3 Tangent = (Vector3)SplineUtility.EvaluateTangent(splineCont.Spline, ladderProgress);
        Vector3 UpNormal = (Vector3)SplineUtility.EvaluateUpVector(splineCont.Spline, ladderProgress);

        // Calculate position with body height
        targetPosition = transform.TransformPoint(normalPoint + UpNormal.normalized * distanceFromLadder);
        // The target stands distanceFromLadder off the spline along its up vector. The rotation
        // faces into the ladder (minus up), with the tangent as camera up, so climbing keeps the
        // ladder straight ahead.
        targetRotation = Quaternion.LookRotation(transform.TransformDirection(-UpNormal), transform.TransformDirection(Tangent));

        // Must run after ladderProgress is known and before the first climbing frame, because
        // FindClosestStepForHand compares against these targets.
        InitializeHandPositions();

        // Resetting the timer and then switching state starts the attach blend on the next Update.
        transitionTimer = 0f;
        currentState = LadderState.Attaching;

        GrabsiumViewmodelController.Instance.AttachedToLadder(true);

        if(debug)
            Debug.Log("Attaching player to Ladder " + this.gameObject.name + ".", this.gameObject);
    }

    /// <summary>
    /// Decides between the top and bottom exit from ladderProgress. If neither applies, it restores
    /// the sharpness and returns, leaving the state at OnLadder.
    /// </summary>
    void StartDetach()
    {
        // Cache the original gravity sharpness before overriding it
        gravitySharpness = PlayerController.Instance.BonusOrientationSharpness;

        // Override it while detaching
        PlayerController.Instance.BonusOrientationSharpness = 1E+33f;

        // Both values are assigned in each exit branch; the middle case returns before they are
        // read.
        Vector3 ladderUnitDirection;
        Vector3 ladderForce;

        // Check if player exits via the top
        if (ladderProgress > 0.9f && !Input.GetKey((KeyCode)optionsData.control_backwards))
        {
            // Top exit: progress above 0.9 with backward not held. Holding backward near the top
            // falls through to the no-exit case, because progress is not below 0.1 there.
            detachPosition = transform.TransformPoint(localTopExitPoint);
            ladderUnitDirection = transform.TransformDirection(endPointGravityDirection.normalized);
            ladderForce = ladderUnitDirection * 32;
        }
        // Check if player exits via the bottom
        else if (ladderProgress < 0.1f)
        {
            // Bottom exit: progress below 0.1, regardless of which keys are held.
            detachPosition = transform.TransformPoint(localBottomExitPoint);
            ladderUnitDirection = transform.TransformDirection(startPointGravityDirection.normalized);
            ladderForce = ladderUnitDirection * 32;
        }
        else
        {
            // Between 0.1 and 0.9 nothing happens. Because HandleClimbingInput still returns true,
            // holding jump in this range stops any climbing movement for each frame it is held.
            PlayerController.Instance.BonusOrientationSharpness = gravitySharpness;
            return;
        }

        // The exit sound only plays once an exit has been chosen.
        AudioManager.PlayOneShot(exitLadder);

        // Apply the custom gravity force as the initial velocity so that the player carries momentum
        // when leaving via either the top or bottom exit
        PlayerData.instace.playerController.Gravity = ladderForce;

        // Set start state
        startPosition = PlayerData.instace.playerCameraTransform.position;
        // The detach blend starts from wherever the camera is at this moment.
        startRotation = PlayerData.instace.playerCameraTransform.rotation;

        // Calculate a direction opposite to gravity to position the player safely after detaching.
        Vector3 upNormal = -ladderUnitDirection.normalized;
        // The target sits playerHeight above the exit point, measured against the exit gravity.
        // With the default downward gravity it is 1.84 units straight above the exit point.
        targetPosition = detachPosition + upNormal * playerHeight;

        // Flatten the camera forward vector to the XZ plane so that the player only rotates around the
        // vertical axis (prevents unwanted tilt when exiting through the top of the ladder).
        Vector3 targetForward = PlayerData.instace.playerCameraTransform.forward;
        // Zeroing y keeps only world yaw; the rotation then uses the opposite of gravity as its up
        // direction.
        targetForward.y = 0f;
        targetForward.Normalize();

        // Rotate the player to face the new flattened forward direction
        targetRotation = Quaternion.LookRotation(targetForward, upNormal);

        // From here on, UpdateDetaching blends the camera and calls FinalizeDetach once t reaches
        // 1.
        transitionTimer = 0f;
        currentState = LadderState.Detaching;

        // Tells the viewmodel that the hands are off the ladder as soon as the detach begins, not
        // when it ends.
        GrabsiumViewmodelController.Instance.AttachedToLadder(false);
    }

    /// <summary>
    /// Hands the player back to normal control at the exit point. Teleporting happens before
    /// re-enabling controls, and the camera forward is captured before control changes so the
    /// ladder view direction can be reapplied afterwards.
    /// </summary>
    void FinalizeDetach()
    {
        float bonusOrientationSharpness = PlayerController.Instance.BonusOrientationSharpness;
        // Recouples the camera first; the restore and teleport steps that follow act on the player
        // again.
        MainCameraMover.instance.RecoupleAndTeleportPlayer();
        // Restores the value cached in StartDetach, which ends the override set there.
        PlayerController.Instance.BonusOrientationSharpness = gravitySharpness;
        PlayerData.instace.playerController.TeleportToPointInstant(detachPosition);
        Vector3 lockedForward = PlayerData.instace.playerCameraTransform.transform.forward;
        SetPlayerControlState(true);
        MainCameraMover.instance.SetCameraForward(lockedForward); // retains camera direction
        // Velocity is cleared after the teleport and the camera update.
        PlayerData.instace.playerController.ResetVelocity();
        // Back to NotOnLadder, so OnTriggerEnter can attach the player again.
        currentState = LadderState.NotOnLadder;
    }

    private void SetPlayerControlState(bool enableControls)
    {
        // A single switch for movement, interaction and the hand menu, with camera decoupling set
        // to the opposite value.
        PlayerData.instace.canMove = enableControls;
        PlayerData.instace.canInteract = enableControls;
        PlayerData.instace.cameraDecoupled = !enableControls;
        PlayerData.instace.canHandMenu = enableControls;
    }

    /// <summary>
    /// Blends the camera linearly from the start pose to the target pose over
    /// attachTransitionDuration. When the blend ends, it enters OnLadder.
    /// </summary>
    void UpdateAttaching()
    {
        transitionTimer += Time.deltaTime;
        // For example, with a duration of 0.5 and a 0.1 s frame, t advances 0.2 per frame. A
        // duration of zero makes t reach 1 on the first frame.
        float t = Mathf.Clamp01(transitionTimer / attachTransitionDuration);

        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPosition, targetPosition, t);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);

        if (t >= 1f)
        {
            currentState = LadderState.OnLadder;
            // The auto-detach cooldown starts when attaching ends, not when the trigger fires.
            autoDetachTimer = ladderAutoDetachCooldown;

            // Set rotation
            initialCameraRotation = PlayerData.instace.playerCameraTransform.rotation;
            // This is the reference rotation that GetRotationOffset measures against.
            initialCameraForward = PlayerData.instace.playerCameraTransform.forward;
        }
    }

    void UpdateLadderClimbing()
    {
        // Starts at zero each frame and accumulates +1 and -1 from input, so holding both keys
        // cancels to no movement.
        float moveDirection = 0;
        // The timer keeps decreasing below zero; only its sign is checked.
        autoDetachTimer -= Time.deltaTime;

        // Handle ladder climbing input and check for early exits
        if (HandleClimbingInput(ref moveDirection))
        {
            return; // Player detached from ladder
        }

        // Update ladder progress based on input direction
        ladderProgress += moveDirection * normalizedClimbSpeed * Time.deltaTime;
        // Clamping lets the ends be reached exactly, which the equality checks for auto-detach
        // rely on. For example, 0.98 + 0.25 × 0.1 = 1.005 clamps to 1.
        ladderProgress = Mathf.Clamp01(ladderProgress);

        // Zero input leaves the previous direction in place.
        if (moveDirection != 0)
            lastmoveDirection = moveDirection > 0 ? 1 : -1;

        // Update camera position and orientation along the ladder
        UpdateCameraPosition();
        // Subscribers receive the progress value after clamping.
        onUpdateProgress?.Invoke(ladderProgress);

        // Animate hand positions for climbing animation
        UpdateHandPositions(moveDirection);
    }

    /// <summary>
    /// Adds the input direction to moveDirection and starts a detach when one is called for. It
    /// returns true once StartDetach has been called, and the caller then skips this frame's
    /// movement, camera and hands.
    /// </summary>
    bool HandleClimbingInput(ref float moveDirection)
    {
        // Input detection (up and down movement), with boundary checks and gravity adjustments
        if (Input.GetKey((KeyCode)optionsData.control_forward))
        {
            // Forward is checked before backward, so at the top an auto-detach can fire before
            // backward is read.
            moveDirection += 1;

            // Special step for climbing the top exit position, if the player has been on the position a bit long, auto detach
            if (ladderProgress == 1 && autoDetachTimer < 0f)
            {
                // Fires only when the player keeps pressing forward at exactly progress 1 after
                // the cooldown, which then selects the top exit.
                StartDetach();
                return true;
            }
        }

        if (Input.GetKey((KeyCode)optionsData.control_backwards))
        {
            // At the bottom, after the cooldown, pressing backward leads to the bottom exit,
            // because progress 0 is below 0.1.
            moveDirection += -1;

            // Special step for the bottom exit position, if the player has been on the position a bit long, auto detach
            if (ladderProgress == 0 && autoDetachTimer < 0f)
            {
                StartDetach();
                return true;
            }
        }

        // Jump is allowed at any time, but StartDetach only completes near either end.
        if (Input.GetKey((KeyCode)optionsData.control_jump))
        {
            StartDetach();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves the camera smoothly toward the spline point for the current progress, and snaps its
    /// rotation straight to the ladder-facing orientation.
    /// </summary>
    void UpdateCameraPosition()
    {
        // Calculate camera position along the ladder progress
        Vector3 normalPoint = (Vector3)SplineUtility.EvaluatePosition(splineCont.Spline, ladderProgress);
        Vector3 Tangent = (Vector3)SplineUtility.EvaluateTangent(splineCont.Spline, ladderProgress);
        Vector3 UpNormal = (Vector3)SplineUtility.EvaluateUpVector(splineCont.Spline, ladderProgress);

        // This is the same placement formula used for the attach target, so climbing continues
        // from where attaching ended.
        Vector3 newPosition = transform.TransformPoint(normalPoint + UpNormal.normalized * distanceFromLadder);

        // Because the factor is not clamped, a frame where cameraLerpSpeed × deltaTime is 1 or
        // more puts the camera exactly on the target.
        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(
            PlayerData.instace.playerCameraTransform.position,
            newPosition,
            cameraLerpSpeed * Time.deltaTime);

        Quaternion newRotation = Quaternion.LookRotation(transform.TransformDirection(-UpNormal), transform.TransformDirection(Tangent));

        // Rotation is set directly, without blending, so any look rotation applied elsewhere is
        // replaced each frame before the hand offset is computed.
        PlayerData.instace.playerCameraTransform.rotation = newRotation;


    }

    /// <summary>
    /// Applies clamped mouse look around the stored forward, then turns the camera's rotation away
    /// from its attach rotation into a screen offset in pixels, snapped to a 320 × 180 grid.
    /// </summary>
    Vector2 GetRotationOffset()
    {
        // Update the rotation of the Camera
        MainCameraMover.instance.ForceHandleMouseLook(
            clampAngle.y, clampAngle.x,
            initialCameraForward
            );

        // Calculate the rotation of the camera
        Camera cam = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        // This gives the rotation relative to the attach-time rotation, so looking straight ahead
        // yields zero.
        Quaternion rotationDifference = Quaternion.Inverse(initialCameraRotation) * cam.transform.rotation;
        Vector3 rotationEulerAngles = rotationDifference.eulerAngles;

        // Pitch and Yaw rotation angles
        float pitchAngle = Mathf.DeltaAngle(0, rotationEulerAngles.x);
        // DeltaAngle maps Euler angles in 0..360 to -180..180, so 350 becomes -10.
        float yawAngle = Mathf.DeltaAngle(0f, rotationEulerAngles.y);

        // Pixels per degree vertically and horizontally. For example, 1080 / 60 fov = 18, and 1920
        // / (60 × 16/9) = 18.
        float screenYToPitch = Screen.height / cam.fieldOfView;
        float screenXToPitch = Screen.width / (cam.fieldOfView * cam.aspect);

        // Convert angles to pixels
        float pitchPixels = -yawAngle * screenXToPitch;
        // The x component comes from negated yaw and the y component from pitch, despite the
        // variable names.
        float yawPixels = pitchAngle * screenYToPitch;

        // 320 x 180 is Game Size
        float stepSizeX = Screen.width / 320f;
        // One grid cell in screen pixels; on a 1920 × 1080 screen both steps are 6.
        float stepSizeY = Screen.height / 180f;

        // Align the Pixels to the 320 x 180 grid
        pitchPixels = Mathf.Round(pitchPixels / stepSizeX) * stepSizeX;
        // For example, a pitch of 1.2° gives 21.6 px, which is 3.6 cells, rounds to 4 cells and
        // ends as 24 px.
        yawPixels = Mathf.Round(yawPixels / stepSizeY) * stepSizeY;

        // Debugging
        Debug.Log(new Vector2(pitchPixels, yawPixels));

        Vector2 rotationOffset = new Vector2(pitchPixels, yawPixels);

        return rotationOffset;
    }
    /// <summary>
    /// Moves the hands between the ladder steps and sends their screen positions to the viewmodel
    /// </summary>
    /// <param name="currentMoveDirection"></param>
    void UpdateHandPositions(float currentMoveDirection)
    {
        // Find closest steps for both hands
        Vector3 newLeftHandTarget = FindClosestStepForHand(leftHandTargetPos);
        // Hands leapfrog: the right hand is re-targeted to the step nearest the reference point
        // that is not the left hand's target, and then the left hand avoids the right hand's new
        // target. A change restarts the hand's move from its old target, and a release sound plays
        // only if the hand was attached.
        if (rightHandTargetPos != newLeftHandTarget)
        {
            rightHandMoveTimer = 0f;
            lastRightHandPos = rightHandTargetPos;
            rightHandTargetPos = newLeftHandTarget;

            if(rightHandAttached)
                AudioManager.PlayOneShot(releaseLadder);
            rightHandAttached = false;
        }

        // This uses the right-hand target just updated above, so the two hands never pick the same
        // step in one frame.
        Vector3 newRightHandTarget = FindClosestStepForHand(rightHandTargetPos);
        if (leftHandTargetPos != newRightHandTarget)
        {
            leftHandMoveTimer = 0f;
            lastLeftHandPos = leftHandTargetPos;
            leftHandTargetPos = newRightHandTarget;

            if (leftHandAttached)
                AudioManager.PlayOneShot(releaseLadder);
            leftHandAttached = false;
        }

        // Calculate current hand positions with smooth movement
        UpdateHandMovement(ref rightHandCurrentPos, rightHandTargetPos,
            lastRightHandPos, ref rightHandMoveTimer, ref rightHandAttached);

        // Each hand eases independently; a hand that is already attached just holds its target.
        UpdateHandMovement(ref leftHandCurrentPos, leftHandTargetPos,
            lastLeftHandPos, ref leftHandMoveTimer, ref leftHandAttached);

        // Convert hand positions to screen space
        Camera cam = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();

        // Apply movement compensation
        Vector3 rightHandWithOffset = rightHandCurrentPos;
        Vector3 leftHandWithOffset = leftHandCurrentPos;

        // The tangent is in spline-local space, matching the local hand positions it is added to.
        Vector3 ladderTangentNormalized =
            ((Vector3)SplineUtility.EvaluateTangent(splineCont.Spline, ladderProgress)).normalized;

        // The offset follows the current frame's input, while FindClosestStepForHand uses
        // lastmoveDirection. With no input this frame, the shown hands get no offset.
        if (currentMoveDirection > 0)
        {
            // Moving up the ladder
            rightHandWithOffset += -ladderTangentNormalized * handCompensation;
            leftHandWithOffset += -ladderTangentNormalized * handCompensation;
        }
        else if (currentMoveDirection < 0)
        {
            // Moving down the ladder
            rightHandWithOffset += ladderTangentNormalized * handCompensation;
            leftHandWithOffset += ladderTangentNormalized * handCompensation;
        }

        Vector2 screenPositionNormalized = Vector2.zero;

        // I have reversed the values because the UI imagines are mirrored
        screenPositionNormalized.x = cam.WorldToScreenPoint(base.transform.TransformPoint(rightHandWithOffset)).y / 180;
        // Only each hand's screen y is used, divided by 180: the right hand goes to x and the left
        // hand to y.
        screenPositionNormalized.y = cam.WorldToScreenPoint(base.transform.TransformPoint(leftHandWithOffset)).y / 180;

        Vector2 rotationOffset;

        // When freelook is enabled, GetRotationOffset also drives the mouse look each frame;
        // otherwise the camera keeps the rotation set in UpdateCameraPosition.
        if (!disableTempFreelook)
        {
            rotationOffset = GetRotationOffset();
        }
        else
        {
            // Disable the Temp FreeLook, so the hands are always in the center
            rotationOffset = Vector2.zero;
        }

        // Apply the correct Offset
        GrabsiumViewmodelController.Instance.RightHand.rectTransform.anchoredPosition = rotationOffset;
        // Both hand images receive the same offset, so looking around shifts them together.
        GrabsiumViewmodelController.Instance.LeftHand.rectTransform.anchoredPosition = rotationOffset;

        // Send data to viewmodel
        GrabsiumViewmodelController.Instance.InputLadderData(screenPositionNormalized, rightHandAttached, leftHandAttached);

        //Debugging
        if (debug)
        {
            Debug.Log(screenPositionNormalized);
            ScreenDebugDraw.DrawCircle(cam.WorldToScreenPoint(transform.TransformPoint(rightHandCurrentPos)) * 6, 50, Color.red);
            ScreenDebugDraw.DrawCircle(cam.WorldToScreenPoint(transform.TransformPoint(leftHandCurrentPos)) * 6, 50, Color.blue);
            ScreenDebugDraw.DrawCircle(cam.WorldToScreenPoint(transform.TransformPoint(rightHandWithOffset)) * 6, 40, Color.green);
            ScreenDebugDraw.DrawCircle(cam.WorldToScreenPoint(transform.TransformPoint(leftHandWithOffset)) * 6, 40, Color.yellow);
        }        
    }

    /// <summary>
    /// Returns the local step position nearest a world-space point that is ahead of the camera
    /// along the climb direction, skipping the step held by otherHandPos. Its fallback of index 0
    /// expects at least one step.
    /// </summary>
    Vector3 FindClosestStepForHand(Vector3 otherHandPos)
    {
        Vector3 ladderTangent = ((Vector3)SplineUtility.EvaluateTangent(splineCont.Spline, ladderProgress));
        Vector3 ladderTangentNormalized = ladderTangent.normalized;

        // If every step is the excluded one, as with a single step, index 0 is returned.
        Vector3 closestStepPos = ladderStepsPos[0];
        Vector3 offset = Vector3.zero;

        // This is the same compensation as in UpdateHandPositions, but keyed on lastmoveDirection
        // so it persists while the player is idle.
        if (lastmoveDirection > 0)
        {
            // Moving up the ladder
            offset = -ladderTangentNormalized * handCompensation;
        }
        else if (lastmoveDirection < 0)
        {
            // Moving down the ladder
            offset = ladderTangentNormalized * handCompensation;
        }

        // For example, with lastmoveDirection 1, directionalHandOffset 0.3 and handCompensation
        // 0.05, the point lies 0.25 units up the ladder tangent from the camera.
        Vector3 handReferencePoint = PlayerData.instace.playerCameraTransform.position
            + transform.TransformDirection(ladderTangentNormalized * lastmoveDirection * directionalHandOffset + offset);

        // Calculate what is the closest position
        float closestDist = float.MaxValue;
        foreach (var step in ladderStepsPos)
        {
            // Vector3 equality in Unity is approximate, so only the other hand's own step is
            // skipped.
            if (step == otherHandPos) continue; // Skip if already assigned to other hand

            float dist = Vector3.Distance(transform.TransformPoint(step), handReferencePoint);
            if (dist < closestDist)
            {
                closestStepPos = step;
                closestDist = dist;
            }
        }
        return closestStepPos;
    }

    /// <summary>
    /// Eases currentPos from lastPos to targetPos along handMovementCurve over handMoveDuration
    /// while the hand is detached. When the time is up, it plays the grab sound, marks the hand
    /// attached and resets the timer.
    /// </summary>
    void UpdateHandMovement(ref Vector3 currentPos, Vector3 targetPos,
        Vector3 lastPos, ref float moveTimer, ref bool attached)
    {
        if (!attached)
        {
            // timer / duration can exceed 1 on the final frame; how far the curve goes past its
            // last key then depends on its wrap mode.
            moveTimer += Time.deltaTime;
            currentPos = Vector3.Lerp(lastPos, targetPos,
                handMovementCurve.Evaluate(moveTimer / handMoveDuration));

            // Strictly greater than, so the hand completes its move one frame after the timer
            // reaches the duration exactly.
            if (moveTimer > handMoveDuration)
            {
                if(!attached)
                    AudioManager.PlayOneShot(grabLadder);
                attached = true;
                moveTimer = 0f;
            }
        }
        else
        {
            // An attached hand follows its target directly, so re-targeting without a change of
            // step moves nothing.
            currentPos = targetPos;
        }
    }

    /// <summary>
    /// Mirrors UpdateAttaching, using detachTransitionDuration and the start and target poses set
    /// in StartDetach.
    /// </summary>
    void UpdateDetaching()
    {
        transitionTimer += Time.deltaTime;
        float t = Mathf.Clamp01(transitionTimer / detachTransitionDuration);

        PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(startPosition, targetPosition, t);
        PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);

        // FinalizeDetach runs once here, and its state change stops any further detaching frames.
        if (t >= 1f)
        {
            FinalizeDetach();
        }
    }
}
