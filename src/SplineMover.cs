using UnityEngine;
using UnityEngine.Splines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events; 
using NaughtyAttributes;
using System.Linq;

/// <summary>
/// This class moves objects along a spline using different settings, 
/// such as speed, curves, changes in the mesh, etc.
/// </summary>
public class SplineMover : MonoBehaviour
{
    enum MovementMode { Continuous, Stepwise }
    
    [Header("Spline Settings")]
    [SerializeField, Required] private SplineContainer splineContainer;
    [Tooltip("Units per second along the spline")]
    public float moveSpeed = 15f;
    /// <summary>
    /// Seconds between an object reaching the open end and being deactivated.
    /// </summary>
    [SerializeField] private float killDelay;
    /// <summary>
    /// Always +1 or -1. It sets the sign of every object's per-frame distance, so flipping it
    /// reverses the whole track at once.
    /// </summary>
    private int  direction            = 1;               
    /// <summary>
    /// Segment count for nearest-t searches and length estimates: 11 samples at t = 0, 0.1, …, 1.
    /// </summary>
    private int  catchingSamples      = 10;              
    
    [Header("Mesh / Events")]
    [SerializeField] private bool changebleMesh;
    [SerializeField, ShowIf("changebleMesh")] private List<Mesh> newMeshes;

    [SerializeField] private UnityEvent onObjectLanded;
    [SerializeField] private UnityEvent onPlayerDropped;
    [SerializeField] private UnityEvent onObjectReachedEnd;
    [Header("Common Settings")]
    [SerializeField] private AnimationCurve movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1); 
    /// <summary>
    /// Multiplied by deltaTime and used as a lerp factor. For example, 10 × 0.02 s gives 0.2 per
    /// frame.
    /// </summary>
    public float interpolationSpeed = 10f; 
    
    [SerializeField] public float verticalObjOffset = 0.5f; 

    [BoxGroup("Player drop zone"),SerializeField, Range(0f, 1f)] private float playerDropZone = 0.5f;
    [BoxGroup("Player drop zone"),SerializeField] bool shouldDropPlayer = false;

    [Space]
    [Header("Split Settings")]
    [Tooltip("Normalized t along the spline where it splits")]
    [SerializeField, Range(0f,1f)] float splitT = 0.5f;

    [Tooltip("Which spline container to use when computing the split world-point")]
    [SerializeField] SplineContainer splitReferenceContainer;

    /// <summary>
    /// The array length must stay equal to curveResolution, or EvaluateCurve reads past the end.
    /// </summary>
    private float[] curveSamples = new float[curveResolution];
    private const int curveResolution = 128;
    private bool isClosed;// If the curve is closed or not, used to loop back to the start if true
    private bool isPlayer = false; 
    private bool isPaused     = false;               
    private bool isChangingPauseState  = false;              

    [Header("Pause Settings (with decel/accel)")]
    [Tooltip("How long to bleed off to zero speed")]
    [SerializeField] float decelerationTime = 0.2f;
    [Tooltip("How long to ramp back up to full speed")]
    [SerializeField] float accelerationTime = 0.2f;
    [Tooltip("How long to stay stopped after deceleration")]
    [SerializeField] float pauseAfterDecel = 0.5f;
    

    private Dictionary<GameObject, Mesh> originalMeshMap = new Dictionary<GameObject, Mesh>();

    private float speedMultiplier = 1f;
    private bool isTimedPauseActive = false;
    /// <summary>
    /// The array length must stay equal to splineResolution, or EvaluateSplineFast reads past the
    /// end.
    /// </summary>
    private Vector3[] splineSamples = new Vector3[splineResolution]; 
    private SplineTransformSampler rotSampler; 
    private const int splineResolution = 256; // Resolution for spline caching
    private float cachedSplineLength; // Cache for spline length
    private Collider triggerCollider;
    private readonly Dictionary<GameObject,MovingObjectData> _modMap = new Dictionary<GameObject,MovingObjectData>();
    
    public int GetDirection => direction;
    public SplineContainer GetCointainer => splineContainer;
    public float GetMovespeed => moveSpeed;
    public AnimationCurve GetMovementCurve => movementCurve;
    /// <summary>
    /// Resume keeps isPaused true until its ramp ends, so this is true only while speeding back up.
    /// </summary>
    private bool isResuming => isChangingPauseState && isPaused;
   
    void Awake() {
        // With no split reference set, the split point is taken from the mover's own container.
        if (splitReferenceContainer == null) {
            splitReferenceContainer = splineContainer;
        }
        // Cache rotation data
        rotSampler = GetComponent<SplineTransformSampler>();
        CachingDataOnAwake(); 
        isClosed = splineContainer.Spline.Closed; 
    }

    /// <summary>
    /// The curve table is built only here. RefreshCachedData does not rebuild it, so edits to
    /// movementCurve after Awake are ignored.
    /// </summary>
    private void CachingDataOnAwake()
    {
        // Caching spline samples
        for (int i = 0; i < splineResolution; i++)
        {
            // Dividing by 255 puts the first sample at t = 0 and the last at t = 1. Samples stay
            // in the container's local space.
            float t = i / (splineResolution - 1f);
            splineSamples[i] = (Vector3)SplineUtility.EvaluatePosition(splineContainer.Spline, t);
        }
        
        // Cache the movement curve samples
        for (int i = 0; i < curveResolution; i++)
        {
            float normalizedTime = i / (curveResolution - 1f);
            curveSamples[i] = movementCurve.Evaluate(normalizedTime);
        }

        // Cache the spline length
        cachedSplineLength = EstimateSplineLength(splineContainer);
    }

    void Update() {
        float dtThisFrame = Time.deltaTime * speedMultiplier;
        // While paused the multiplier is 0, so the whole loop is skipped, including cleanup of
        // inactive objects.
        if (dtThisFrame <= 0f) return;
        // For example, 0.02 s × 1 × 15 units/s moves each object 0.3 units per frame.
        float distanceThisFrame = direction * dtThisFrame * moveSpeed;
        float interp          = interpolationSpeed * Time.deltaTime;

        for (int i = movingObjects.Count - 1; i >= 0; i--) {
            var mod = movingObjects[i];
            if (!mod.obj.activeInHierarchy) {
                Cleanup(mod.obj); continue;
            }

            var tr = mod.obj.transform;
            mod.distanceTraveled += distanceThisFrame;

            // compute normalized t
            float normTUnclamped = mod.distanceTraveled * mod.inverseContainerLength;
            // The object's own container decides wrapping, because after SetSplineContainer
            // objects can sit on different containers.
            bool containerIsClosed = mod.container.Spline.Closed;
            // A closed loop keeps only the fractional part: 1.25 becomes 0.25 and -0.25 becomes
            // 0.75.
            float normT = containerIsClosed
                ? normTUnclamped - Mathf.Floor(normTUnclamped)
                : Mathf.Clamp01(normTUnclamped);


            // Position + Rotation via sampler (if present)
            if (rotSampler != null) {
                TransformSampleData data = rotSampler.GetClosestTransformData(normT);
                if (data == null) Debug.Log("DATA WAS NULL");
                {
                    {
                        // A factor this high snaps to the sample instead of easing towards it.
                        if (interp >= 0.99f) {
                            tr.position = data.position;
                            tr.rotation = data.rotation;
                        } else {
                            if ((tr.position - data.position).sqrMagnitude > 0.0001f) {
                                tr.position = Vector3.Lerp(tr.position, data.position, interp);                                
                            } 
                            if (Quaternion.Angle(tr.rotation, data.rotation) > .1f) {
                                tr.rotation = Quaternion.Lerp(tr.rotation, data.rotation, interp);
                            }
                        }
                    }
                }
            } else {
                // Position only fallback
                float curvedT = EvaluateCurve(normT); 
                // The movement curve reshapes progress over the whole track, not per frame.
                PlaceAtT(mod, curvedT);
            }

            // Arrived?
            if (!containerIsClosed) {
                // Closed containers never finish, so objects circle until cleaned up elsewhere.
                if (
                    (direction > 0 && normT >= 1f) ||
                    (direction < 0 && normT <= 0f)
                ) Finish(mod);
            }
        }
    }
    
    /// <summary>
    /// Objects before the split point move to the new container. Objects past it stay on the old
    /// one until they finish.
    /// </summary>
    public void SetSplineContainer(SplineContainer newContainer)
    {
        var oldC = splineContainer;
        splineContainer = newContainer;
        // This must run before newLength is read below, because it overwrites cachedSplineLength.
        RefreshCachedData();  
        isClosed = splineContainer.Spline.Closed; 
        
        // 1) grab the world‐space split point from the reference container
        Vector3 splitWorld = splitReferenceContainer
            .transform
            .TransformPoint(
                SplineUtility.EvaluatePosition(
                    splitReferenceContainer.Spline, 
                    splitT
                )
            );

        // 2) find the nearest t on the old container to that world‐point
        float tOnOld = GetNearestTOnSpline(oldC, splitWorld);
        
        // 3) figure out how far along the old length thats entail
        float oldLength = EstimateSplineLength(oldC);
        // Example: length 100 with tOnOld 0.4 gives a split at 40 units.
        float splitDistanceOnOld = tOnOld * oldLength;

        float newLength = cachedSplineLength;

        // 4) for everyone still beforethe split, migrate them
        for (int i = 0; i < movingObjects.Count; i++) {
            var mod = movingObjects[i];
            if (mod.container != oldC) continue;
                // distanceTraveled is kept as is. On a 60-unit new container, an object at 30
                // units is then at t = 0.5.
                if (mod.distanceTraveled < splitDistanceOnOld - Mathf.Epsilon) {
                    mod.container = newContainer;
                    mod.containerLength = newLength;
                    mod.inverseContainerLength = 1f / newLength;
                }
        }
    }

    private void RefreshCachedData()
    {
        for (int i = 0; i < splineResolution; i++)
        {
            float t = i / (splineResolution - 1f);
            splineSamples[i] = (Vector3)SplineUtility.EvaluatePosition(splineContainer.Spline, t);
        }
        
        cachedSplineLength = EstimateSplineLength(splineContainer);   
    }


    /// <summary>
    /// The result is always a multiple of 0.1. On ties the strict &lt; keeps the smaller t.
    /// </summary>
    private float GetNearestTOnSpline(SplineContainer container, Vector3 worldPos)
    {
        float bestT = 0f;
        // keep track of the shortest distance found
        float bestDist = float.PositiveInfinity;

        // evenly sample the full [0,1] of the spline
        for (int i = 0; i <= catchingSamples; i++)
        {
            float t = i / (float)catchingSamples;
            Vector3 sample = container.transform.TransformPoint(
                SplineUtility.EvaluatePosition(container.Spline, t)
            );
            float d = Vector3.Distance(worldPos, sample);
            if (d < bestDist)
            {
                bestDist = d;
                bestT = t;
            }
        }

        return bestT;
    }

    /// <summary>
    /// This sums 10 straight chords, so on a curve it never exceeds the true arc length.
    /// </summary>
    private float EstimateSplineLength(SplineContainer container)
    {
        float total = 0f;
        // start at t=0
        Vector3 prev = container.transform.TransformPoint(
            SplineUtility.EvaluatePosition(container.Spline, 0f)
        );

        for (int i = 1; i <= catchingSamples; i++)
        {
            float t = i / (float)catchingSamples;
            Vector3 cur = container.transform.TransformPoint(
                SplineUtility.EvaluatePosition(container.Spline, t)
            );
            total += Vector3.Distance(prev, cur);
            prev = cur;
        }
        return total;
    }

    void PlaceAtT(MovingObjectData mod, float t) {
        // Note: don't clamp 't' here if the container is closed and t is normalized over a loop.
        // PlaceAtT expects *normalized* t along the spline [0,1].
        Vector3 pos = mod.container.transform.TransformPoint(EvaluateSplineOnContainer(mod.container, t));
        // Matches the offset GetNearestTFromPosition subtracts, so an added object lands where it
        // was sampled.
        pos.y -= verticalObjOffset; 
        mod.obj.transform.position = pos;
    }
    
    Vector3 EvaluateSplineOnContainer(SplineContainer container, float t) {
        return (Vector3)SplineUtility.EvaluatePosition(container.Spline, t);
    }

    void Finish(MovingObjectData mod) {
        onObjectReachedEnd?.Invoke();
        var go = mod.obj;
        SplinesRegistry.ActiveOnSplines.Remove(go);
        Cleanup(go);
        StartCoroutine(DelayedKill(go));
    }

    /// <summary>
    /// Trigger when the object enters the area. Objects with triggers need
    /// to be KINEMATIC Rigidbodies in order to trigger this. If they are not
    /// kinematic, the objects will be pushed against the environment and won't
    /// get attached to the spline.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        var go = other.gameObject;
        // The registry is shared by all movers, so a GameObject is picked up by at most one mover
        // through triggers.
        if (go == null || go.CompareTag("Player") || go.CompareTag("MainCamera"))
            return;
        if (SplinesRegistry.ActiveOnSplines.Contains(go)) return;
        SplinesRegistry.ActiveOnSplines.Add(go);
        AddObject(go);
        onObjectLanded?.Invoke();
    }

    public void AddObject(GameObject obj) {
        // Starting distance is startT × length. For example, t 0.3 on a 50-unit track gives 15.
        float startT = GetNearestTFromPosition(obj.transform.position);
        float containerLength = cachedSplineLength;

        var mod = new MovingObjectData(
            obj, 
            splineContainer,                       // = the container this object lives on
            distanceTraveled: startT * containerLength, 
            containerLength: containerLength
        );
        movingObjects.Add(mod);
        _modMap[obj] = mod;
        // For meshes registry
        if (!changebleMesh) return;
        if (obj.TryGetComponent<MeshFilter>(out var mf)) {
            // Only the first mesh is recorded, so adding the object again cannot overwrite the
            // original with a swapped mesh.
            if (!originalMeshMap.ContainsKey(obj))
                originalMeshMap[obj] = mf.mesh;

            // newMeshes must hold at least one mesh while changebleMesh is on. The upper bound of
            // Random.Range is exclusive here.
            int i = Random.Range(0, newMeshes.Count);
            mf.mesh = newMeshes[i];
        }
    }

    public float GetNearestTFromPosition(Vector3 position) {
        float bestT = 0f;
        float bestDist = float.PositiveInfinity;

        for (int i = 0; i <= catchingSamples; i++)
        {
            float t = i / (float)catchingSamples;
            Vector3 worldPos = splineContainer.transform.TransformPoint(
                SplineUtility.EvaluatePosition(splineContainer.Spline, t));
            // Samples are shifted down like placed objects, so a resting object matches the t it
            // was drawn at.
            worldPos.y -= verticalObjOffset;
            float dist = Vector3.Distance(position, worldPos);
            if (dist < bestDist)
            {
                bestDist = dist;
                bestT = t;
            }
        }
        return bestT;
    }

    void Cleanup(GameObject obj) {
        movingObjects.RemoveAll(m => m.obj == obj);
        _modMap.Remove(obj);
        SplinesRegistry.ActiveOnSplines.Remove(obj);
    }
    System.Collections.IEnumerator DelayedKill(GameObject obj) {
        yield return new WaitForSeconds(killDelay);
        // The object is skipped if another mover registered it during the delay.
        if (!SplinesRegistry.ActiveOnSplines.Contains(obj)) {
            KillObject(obj);
            yield break;
        }
    }

    /// <summary>
    /// OPTIMIZATION - FAST MATH
    /// 
    /// Evaluates the movement curve from the precalculated samples
    /// instead of evaluating the AnimationCurve every frame.
    /// </summary>
    
    float EvaluateCurve(float norm) {
        // Optimizing samples with precalculated values
        int index = Mathf.Clamp((int)(norm * (curveResolution - 1)), 0, curveResolution - 2);
        // Example: norm 0.5 maps to 63.5, which blends samples 63 and 64 half and half. Clamping
        // to 126 keeps index + 1 in range.
        float offset = (norm * (curveResolution - 1)) - index;
        return Mathf.Lerp(curveSamples[index], curveSamples[index + 1], offset);
    }

    
    public void KillObject(GameObject obj) {
        if (changebleMesh) {
            var mf = obj.GetComponent<MeshFilter>();
            if (mf != null && originalMeshMap.ContainsKey(obj)) {
                // Restores the original mesh before deactivating, so the object returns to it.
                mf.mesh = originalMeshMap[obj];
                originalMeshMap.Remove(obj);
            }   
        }
        obj.SetActive(false);
    }

    public void ChangeObject(GameObject obj, Mesh newMesh) {
        var mf = obj.GetComponent<MeshFilter>();
        mf.mesh = newMesh;
    }

    /// <summary>
    /// This method allows to change the traversal direction of all the objects
    /// that are on the spline.
    /// </summary>
    public void ReverseTraversal() {
        // Only a coroutine started by string name can be stopped by name, hence the string start.
        StopCoroutine("ReverseTraversalRoutine");
        StartCoroutine("ReverseTraversalRoutine");
    }
    /// <summary>
    /// Pause → wait → flip → resume
    /// </summary>
    IEnumerator ReverseTraversalRoutine() {
        yield return StartCoroutine(Pause());
        if (pauseAfterDecel > 0f) yield return new WaitForSeconds(pauseAfterDecel);
        // The direction is flipped only after the full stop and the wait.
        direction *= -1;    
        yield return StartCoroutine(Resume());
    }
    
    Vector3 FindPointOnSpline(float point) {
        Vector3 localPoint = EvaluateSplineFast(point); // Use fast lookup
        return splineContainer.transform.TransformPoint(localPoint);
    }
    
    // Used by the FindPointOnSpline method for optimization
    Vector3 EvaluateSplineFast(float t)
    {
        // Same lookup as EvaluateCurve over 256 local-space samples. t = 1 gives index 254 with
        // offset 1.
        int index = Mathf.Clamp((int)(t * (splineResolution - 1)), 0, splineResolution - 2);
        float offset = (t * (splineResolution - 1)) - index;
        return Vector3.Lerp(splineSamples[index], splineSamples[index + 1], offset);
    }

    /// <summary>
    /// Pauses all objects travelling on the spline.
    /// Note: This method should be used only if the objects
    /// were already traveling on the spline and you want to pause
    /// them.
    /// </summary>
    /// <param name="pauseDuration">How long the pause lasts; 0 or less is ignored</param>
    public void PauseTraversal(float pauseDuration) {
        if (pauseDuration <= 0f) return;
        // A new timed pause is ignored until the running one has resumed.
        if (isTimedPauseActive) return;     // already waiting
        StopCoroutine("PauseDuration");     // stop any overlapping timed-pauses
        StartCoroutine("PauseDuration", pauseDuration);
    }

    /// <summary>
    /// Pauses all objects travelling on the spline.
    /// Note: This method should be used only if the objects
    /// were already traveling on the spline and you want to pause
    /// them.
    /// </summary>
    public void PauseMovement() {
        if (speedMultiplier == 0f) 
            return;

        StopCoroutine("Resume");
        StartCoroutine("Pause");
    }
    /// <summary>
    /// Resumes all objects travelling on the spline.
    /// </summary>
    public void ResumeMovement() {
        // Refuses while a timed pause is active, so only PauseDuration ends that pause.
        if (speedMultiplier == 1f || isResuming || isTimedPauseActive) {
            return;
        }
        StopCoroutine("Pause");
        StartCoroutine("Resume");
    }
    
    public void TogglePause() {
        if (isPaused)
            ResumeMovement();
        else
            PauseMovement();
    }

    private IEnumerator Pause() {
        isChangingPauseState = true;
        // decel → zero
        float t = 0f;
        while (t < decelerationTime) {
            // bleed off from 1→0
            speedMultiplier = 1f - (t / decelerationTime);
            t += Time.deltaTime;
            yield return null;
        }
        // final stop
        speedMultiplier = 0f;
        isChangingPauseState = false;
        isPaused = true;
    }
    private IEnumerator Resume() {
        isChangingPauseState = true;
        float t = 0f;
        while (t < accelerationTime) {
            // ramp up from 0→1
            speedMultiplier = t / accelerationTime;
            t += Time.deltaTime;
            yield return null;
        }
        // full speed
        speedMultiplier = 1f;
        isChangingPauseState = false;
        isPaused = false;
    }

    IEnumerator PauseDuration(float pauseDuration) {
        isTimedPauseActive = true;
        // If already paused, the deceleration is skipped and the timer starts at once.
        if(!isPaused) yield return StartCoroutine(Pause());
        yield return new WaitForSeconds(pauseDuration);

        // Skips resuming when another pause or resume is mid-ramp.
        if (isPaused && !isChangingPauseState)
            yield return StartCoroutine(Resume());

        isTimedPauseActive = false;
    }

    /// <summary>
    /// This method returns the direction on which the spline moves
    /// at the global point t of the spline.
    /// The parameter t is a value between 0 and 1, along the spline
    /// </summary>
    public Vector3 GetSplineDirection(float t) {
        // This method returns the normalized direction on which the spline 
        // is traveling by getting the t of the spline getting the derivative 
        // and then normalizing it since it returns the direction. 
        // It gets transformed first with the global transform to aling it 
        // to the world's coords.
        Vector3 localDirection = (Vector3)SplineUtility.EvaluateTangent(splineContainer.Spline, t);
        return splineContainer.transform.TransformDirection(localDirection).normalized;
    }

    /// <summary>
    /// A one-argument call binds to the overload above, because C# prefers the candidate without
    /// omitted optional parameters.
    /// </summary>
    public Vector3 GetSplineDirection(float t, Transform target = null) {
        Vector3 localDirection = (Vector3)SplineUtility.EvaluateTangent(splineContainer.Spline, t);
        Vector3 worldDirection = splineContainer.transform.TransformDirection(localDirection).normalized;

        if (target != null) {
            // The target's forward is overwritten with the tangent, which also replaces its
            // current roll.
            target.forward = worldDirection;
        }
        return worldDirection;
    }

    /// <summary>
    /// This is a very convenient method when loading an asset that had
    /// already interacted with the migrated splines. By adding an initialDisatanceTraveled
    /// it can keep on registering an object that already has travelled a specific 
    /// distance on the spline. 
    /// </summary>
    public void AddObjectWithDistance(GameObject obj, float initialDistanceTraveled) {
        // Unlike AddObject, this also registers the object, so direct callers need no trigger.
        if (SplinesRegistry.ActiveOnSplines.Contains(obj)) return;

        SplinesRegistry.ActiveOnSplines.Add(obj);

        float containerLength = cachedSplineLength;

        // 1) create MOD with both required arguments
        var mod = new MovingObjectData(
            obj, 
            splineContainer, 
            distanceTraveled: initialDistanceTraveled, 
            containerLength: containerLength
        );
        movingObjects.Add(mod);
        _modMap[obj] = mod;
        
        // Mesh logic
        if (changebleMesh && obj.TryGetComponent<MeshFilter>(out var mf)) {
            if (!originalMeshMap.ContainsKey(obj))
                originalMeshMap[obj] = mf.mesh;

            int i = Random.Range(0, newMeshes.Count);
            mf.mesh = newMeshes[i];
        }
    }

    
    public class MovingObjectData {
        public GameObject obj;
        public SplineContainer container;
        public Rigidbody rb;
        public float containerLength; // Cached spline length for the current container
        public float distanceTraveled;         // in world units
        public float inverseContainerLength;        // = 1 / containerLength
        public bool hasRailHookCTRL => HookControllerReference != null;
        public bool hasRigidbody => rb != null;
        public RailsHookController HookControllerReference; 

        public MovingObjectData(GameObject obj, SplineContainer container, float distanceTraveled, float containerLength)
        {
            this.containerLength = containerLength; // Stored the cachedSplineLength
            this.distanceTraveled  = distanceTraveled;
            this.obj           = obj;
            this.container     = container;
            this.HookControllerReference = obj.GetComponent<RailsHookController>();
            if (HookControllerReference != null) HookControllerReference.myModData = this;
            // Example: length 50 gives 0.02, so 10 units travelled is t = 0.2. A length of 0 gives
            // infinity.
            this.inverseContainerLength = 1f / containerLength;
        }
    }

    static HashSet<GameObject> globalMovingObjects = new HashSet<GameObject>();
    private List<MovingObjectData> movingObjects = new List<MovingObjectData>();
}
