/*
 * Moves a placed object along a spline to a target t-value, either by easing over a duration or by
 * stepping at a constant speed, and runs a camera shake while the player is close. StartMoveObj
 * and MoveToWaypoint choose the target and launch one of two coroutines. The coroutines share
 * currentT, moveShake and isMoving, so a new move is refused until the running one ends. On each
 * frame the running coroutine recomputes currentT, starts or finishes the shake through
 * ShouldShake, and calls MoveDummyAlongSpline or MoveObjAlongRails to set the world position.
 * Update only caches the player transform that ShouldShake measures against.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;

public class SplineObjectController : MonoBehaviour
{
    [BoxGroup("Spline Settings")]
    [SerializeField, Required]
    private SplineContainer splineContainer;

    [BoxGroup("Object Settings")]
    [SerializeField]
    private GameObject objToPlace;

    [BoxGroup("Object Settings")]
    [SerializeField]
    private GenericPhysicsMover physicsMover;

    [BoxGroup("Object Settings")]
    [SerializeField]
    private float objMoveSpeed;

    [BoxGroup("Object Settings")]
    [SerializeField]
    private bool isTogglable = true;

    [BoxGroup("Object Settings")]
    [SerializeField, Tooltip("Offset the object's position along the Y-axis.")]
    private float objOffset;

    [BoxGroup("Movement Curve Settings")]
    [SerializeField, Tooltip("Define how the container accelerates and decelerates along the spline.")]
    private AnimationCurve movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [BoxGroup("Movement Curve Settings")]
    [SerializeField]
    private float defaultMoveTime = 5f;

    [BoxGroup("Direct Movement Settings (Old Mode)")]
    [SerializeField]
    private float directMoveSpeed = 1f;

    /// <summary>
    /// Last target t chosen by StartMoveObj, set just before the coroutine starts; currentT is the
    /// position actually reached so far.
    /// </summary>
    [HideInInspector]
    public float tProgress;

    /// <summary>
    /// Stays null until Update finds PlayerData.instace with a playerController; ShouldShake treats
    /// null as permission to shake.
    /// </summary>
    private Transform player;

    [BoxGroup("Camera shakers Settings")]
    [SerializeField]
    private bool enableScreenShake = true;

    [BoxGroup("Camera shakers Settings"), Tooltip("Distance threshold. Shake will only be active if the player is within this distance.")]
    [SerializeField]
    private float shakeDistanceThreshold = 10f;

    /// <summary>
    /// Spline parameter actually reached; starts at 0, is written every frame by the running
    /// coroutine, and is set exactly to the target when the move ends, so toggle decisions compare
    /// against it.
    /// </summary>
    private float currentT;
    /// <summary>
    /// Shake shared by both coroutines; non-null means a moving shake is running, and the null
    /// checks keep at most one started at a time.
    /// </summary>
    private PerlinShake moveShake;

    [BoxGroup("Camera shakers Settings")]
    [SerializeField]
    private PerlinShake.Params stopShake;

    [BoxGroup("Camera shakers Settings")]
    [SerializeField]
    private PerlinShake.Params movingShake;

    [BoxGroup("Physics-Based Movement Extras"), Tooltip("Enable to use physics-based movement (requires a PhysicsMover & dummy object). If disabled, direct transform movement is used instead.")]
    [SerializeField]
    private bool usePhysicsBasedMovement = true;

    [BoxGroup("Physics-Based Movement Extras"), Tooltip("Enable to add physics-based rotation effects")]
    [SerializeField]
    private bool usePhysicsBasedRotation = true;

    [BoxGroup("Physics-Based Movement Extras")]
    [EnableIf(nameof(usePhysicsBasedRotation))]
    [SerializeField]
    private ContainerPhysicsRotation physicsRotation;

    [BoxGroup("Events")]
    [SerializeField]
    private UnityEvent onMoveStart;
    
    [BoxGroup("Events")]
    [SerializeField]
    private UnityEvent onMoveEnd;

    /// <summary>
    /// True from the first line to the last line of each coroutine; StartMoveObj returns early
    /// while it is set, so moves never overlap.
    /// </summary>
    private bool isMoving;

    /// <summary>
    /// Validates that the SplineContainer is assigned.
    /// </summary>
    void Awake()
    {
        // No position can be computed without a container, so the component disables itself and
        // Unity skips its Start and Update.
        if (splineContainer == null)
        {
            Debug.LogError("SplineObjectController: SplineContainer is required but not assigned. Disabling component.");
            enabled = false;
            return;
        }
    }

    /// <summary>
    /// Validates settings on start.
    /// </summary>
    void Start()
    {
        if (objToPlace == null)
        {
            // Only the first child is taken; any other children are ignored.
            Transform childObject = transform.childCount > 0 ? transform.GetChild(0) : null;
                
            if (childObject != null)
            {
                objToPlace = childObject.gameObject;
            }
            else
            {
                Debug.LogError("SplineObjectController: objToPlace is null and no child transform found! Disabling component.");
                enabled = false;
                return;
            }
        }

        if (usePhysicsBasedMovement)
        {
            if (physicsMover == null)
            {
                // The mover is searched under the spline container, not under this object; if none
                // is found, physics moves still run and MoveDummyAlongSpline falls back to moving
                // objToPlace.
                physicsMover = splineContainer.GetComponentInChildren<GenericPhysicsMover>();
                if (physicsMover == null)
                    Debug.LogWarning("SplineObjectController: Physics-based movement is enabled but no GenericPhysicsMover was found.");
            }
        }

        if (usePhysicsBasedRotation)
        {
            if (physicsRotation == null)
            {
                // Searched on this GameObject only; a missing component just logs a warning.
                physicsRotation = GetComponent<ContainerPhysicsRotation>();
                if (physicsRotation == null)
                    Debug.LogWarning("SplineObjectController: Physics-based rotation is enabled but no ContainerPhysicsRotation was found.");
            }
        }

    }
    void Update()
    {
        // Polls every frame until the player singleton is ready, then caches its transform; after
        // that Update does nothing.
        if (player == null)
        {
            if (PlayerData.instace != null && PlayerData.instace.playerController != null)
            {
                player = PlayerData.instace.playerController.gameObject.transform;
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Start moving the object along the spline to a specified t-value with a custom movement time.
    /// </summary>
    public void StartMoveObj(float newT, float moveDuration)
    {
        if (isMoving)
            return;

        if (isTogglable)
        {
            // Toggle mode ignores newT: at t = 1 the target becomes 0, from anywhere else it
            // becomes 1, so currentT 0.4 heads to 1.
            float toggleTarget = (Mathf.Approximately(currentT, 1f)) ? 0f : 1f;
            if (Mathf.Approximately(currentT, toggleTarget))
                return;
            tProgress = toggleTarget;

            // Physics mode uses moveDuration; direct mode ignores it and moves at directMoveSpeed.
            if (usePhysicsBasedMovement)
                StartCoroutine(PhysicsMoveCoroutine(tProgress, moveDuration));
            else
                StartCoroutine(DirectMoveCoroutine(tProgress));
            return;
        }
        else
        {
            // Free mode goes to newT as given; a target equal to the current position starts
            // nothing, and no events fire.
            if (Mathf.Approximately(currentT, newT))
                return;
            tProgress = newT;

            if (usePhysicsBasedMovement)
                StartCoroutine(PhysicsMoveCoroutine(tProgress, moveDuration));
            else
                StartCoroutine(DirectMoveCoroutine(tProgress));
            return;
        }
    }

    /// <summary>
    /// Overload: Start moving using the default movement time.
    /// </summary>
    public void StartMoveObj(float newT)
    {
        // In case of physics-based movement, use the defaultMoveTime.
        // Otherwise, direct movement ignores this parameter.
        if (usePhysicsBasedMovement)
            StartMoveObj(newT, defaultMoveTime);
        else
            StartMoveObj(newT, 0f);
    }

    /// <summary>
    /// Move along the spline using a waypoint's settings.
    /// </summary>
    public void MoveToWaypoint(SplineWaypoint waypoint)
    {
        if (waypoint == null)
        {
            Debug.LogWarning("SplineObjectController: Null waypoint passed in!");
            return;
        }
        // Passes the waypoint's TValue and MoveDuration on; in toggle mode the TValue is ignored.
        StartMoveObj(waypoint.TValue, waypoint.MoveDuration);
    }

    /// <summary>
    /// Returns true if screen shake should be active.
    /// </summary>
    private bool ShouldShake()
    {
        if (!enableScreenShake)
            return false;

        // The distance cannot be measured before the player is found, so shaking is allowed.
        if (player == null)
            return true;

        // Measures from the dummy when one exists, otherwise from objToPlace, otherwise from this
        // transform, matching the object that MoveDummyAlongSpline actually moves.
        Vector3 objPos = (physicsMover != null && physicsMover.dummyObject != null)
            ? physicsMover.dummyObject.transform.position
            : (objToPlace != null ? objToPlace.transform.position : transform.position);

        return Vector3.Distance(player.position, objPos) <= shakeDistanceThreshold;
    }

    // Physics-driven movement coroutine.
    private IEnumerator PhysicsMoveCoroutine(float targetT, float moveDuration)
    {
        // Set before onMoveStart runs, so a listener that calls StartMoveObj is refused.
        isMoving = true;

        onMoveStart.Invoke();

        float elapsedTime = 0f;
        float startT = currentT;

        // A zero or negative duration skips the loop and snaps straight to the target. Example:
        // startT 0, targetT 1, duration 5 s; after 2.5 s progress is 0.5, the default ease-in-out
        // curve gives 0.5, and currentT becomes 0.5.
        while (elapsedTime < moveDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = Mathf.Clamp01(elapsedTime / moveDuration);
            float easedProgress = movementCurve.Evaluate(progress);
            currentT = Mathf.Lerp(startT, targetT, easedProgress);

            // The shake starts once when the player comes into range and is finished when they
            // leave, so it can start and stop several times during one move.
            if (ShouldShake())
            {
                if (moveShake == null)
                {
                    moveShake = new PerlinShake(movingShake, 5f);
                    CameraShaker.Shake(moveShake);
                }
            }
            else
            {
                if (moveShake != null)
                {
                    moveShake.AmplitudeController.Finish();
                    moveShake = null;
                }
            }

            // Places the dummy, or objToPlace when there is no dummy, with objOffset applied.
            MoveDummyAlongSpline(currentT);

            yield return null;
        }

        // Snaps to the exact target, because the last eased frame lands on the curve's value at 1,
        // which need not be 1. Any shake still running is finished before onMoveEnd fires.
        currentT = targetT;
        MoveDummyAlongSpline(currentT);
        moveShake?.AmplitudeController.Finish();
        moveShake = null;

        onMoveEnd.Invoke();
        
        isMoving = false;
    }

    // Direct movement coroutine (old mode).
    private IEnumerator DirectMoveCoroutine(float targetT)
    {
        isMoving = true;
        
        onMoveStart.Invoke();
        
        // Ends within 0.001 of the target; MoveTowards never overshoots, so going from 0 to 1 with
        // directMoveSpeed 1 takes about one second.
        while (Mathf.Abs(currentT - targetT) > 0.001f)
        {
            currentT = Mathf.MoveTowards(currentT, targetT, directMoveSpeed * Time.deltaTime);

            if (ShouldShake())
            {
                if (moveShake == null)
                {
                    moveShake = new PerlinShake(movingShake, 5f);
                    CameraShaker.Shake(moveShake);
                }
            }
            else
            {
                if (moveShake != null)
                {
                    moveShake.AmplitudeController.Finish();
                    moveShake = null;
                }
            }

            // Direct mode moves objToPlace itself, with no objOffset and no dummy.
            MoveObjAlongRails(currentT);

            yield return null;
        }

        // Removes the remaining gap of up to 0.001 and finishes any running shake before onMoveEnd
        // fires.
        currentT = targetT;
        MoveObjAlongRails(currentT);
        moveShake?.AmplitudeController.Finish();
        moveShake = null;

        onMoveEnd.Invoke();

        isMoving = false;
    }

    /// <summary>
    /// Moves the dummy object along the spline.
    /// </summary>
    public void MoveDummyAlongSpline(float t)
    {
        if (splineContainer != null && splineContainer.Spline != null)
        {
            // t is evaluated in the spline's local space and then converted to world space through
            // the container's transform.
            Vector3 worldPos = splineContainer.transform.TransformPoint(SplineUtility.EvaluatePosition(splineContainer.Spline, t));
            // Subtracted, so a positive offset lowers the object: a spline point at y 3 with
            // objOffset 0.5 places it at y 2.5.
            worldPos.y -= objOffset;
            
            if (physicsMover != null)
            {
                if (physicsMover.dummyObject != null)
                {
                    physicsMover.dummyObject.transform.position = worldPos;
                }
                else
                {
                    Debug.LogWarning("SplineObjectController: PhysicsMover is assigned but its dummyObject is null. Falling back to objToPlace.");
                }
            }

            // The dummy takes priority; objToPlace moves only when there is no mover or no dummy,
            // and the error is logged only when neither target exists.
            if ((physicsMover == null || physicsMover.dummyObject == null) && objToPlace != null)
            {
                objToPlace.transform.position = worldPos;
            }
            else if (physicsMover == null || physicsMover.dummyObject == null)
            {
                Debug.LogError("SplineObjectController: objToPlace is null. Cannot update position.");
            }
        }
        else
        {
            Debug.LogWarning("SplineObjectController: Missing SplineContainer or Spline.");
        }
    }

    /// <summary>
    /// Directly moves the object along the rails using the spline transform.
    /// </summary>
    public void MoveObjAlongRails(float t)
    {
        if (splineContainer != null && splineContainer.Spline != null)
        {
            // Uses the same evaluation as MoveDummyAlongSpline, but without objOffset.
            Vector3 worldPos = splineContainer.transform.TransformPoint(SplineUtility.EvaluatePosition(splineContainer.Spline, t));
            if (objToPlace != null)
            {
                objToPlace.transform.position = worldPos;
            }
            else
            {
                Debug.LogError("SplineObjectController: objToPlace is null. Cannot update position.");
            }
        }
        else
        {
            Debug.LogWarning("SplineObjectController: Missing SplineContainer or Spline.");
        }
    }
}
