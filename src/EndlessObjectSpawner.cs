using System.Collections;
using System.Collections.Generic;
using System.Linq;        // for Sum(), Last()
using UnityEngine;
using UnityEngine.Splines;
using NaughtyAttributes;  // for ShowIf / HideIf

/// <summary>
/// Spawns pooled pigs and empty hooks at one end of the spline on a timer, stepping through
/// spawnPattern, and hands each object to the SplineMover, which then moves it.
/// </summary>
public class EndlessObjectSpawner : MonoBehaviour
{
    [Header("Spawn Settings")]
    [Tooltip("List of pig types and their relative weights")]
    [SerializeField] private List<FilledObject> pigEntries = new List<FilledObject>();
    public List<FilledObject> GetPigEntries => pigEntries;

    /// <summary>
    /// Read cyclically, one entry per spawn, so the default gives 3 pigs in every 5 spawns. It must
    /// not be empty, because the index wraps modulo its length.
    /// </summary>
    [Tooltip("Pattern: true = pig, false = empty hook")]
    [SerializeField] private bool[] spawnPattern = { true, false, true, true, false };
    [Tooltip("How many of each prefab to pre-warm in the pool")]
    [SerializeField] private int poolSizePerType = 10;
    [Tooltip("Allow the pool to grow beyond its initial size if it ever runs out")]
    [SerializeField] private bool allowPoolGrowth = true;
    [SerializeField] private bool fastPopulate;
    [Tooltip("Prefab to use when spawnPattern[i] == false")]
    [SerializeField] private GameObject emptyHookPrefab;
    /// <summary>
    /// Growth stops once a pool holds this many objects. 0 or below means no cap.
    /// </summary>
    [Tooltip("Maximum per-type pool size when growing (0 = unlimited)")]
    [SerializeField] private int maxPoolSizePerType = 0;

    [SerializeField] private bool removePhysics = false;
    [Header("Timing")]
    [Tooltip("Use the single spawnInterval for both min/max if true")]
    [SerializeField] private bool useStaticSpawnInterval = true;
    [Tooltip("Exact seconds between each spawn (if static)")]
    [ShowIf("useStaticSpawnInterval")]
    [SerializeField] private float spawnInterval = 1f;
    [Tooltip("Min and Max seconds between each spawn")]
    [HideIf("useStaticSpawnInterval")]
    [SerializeField] private Vector2 spawnIntervalRange = new Vector2(0.9f, 1.1f);

    [Header("Randomization")]
    [Tooltip("Min and Max uniform scale factor for pig object")]
    [SerializeField] private Vector2 scaleRange = new Vector2(0.95f, 1.05f);
    [Tooltip("Max X-axis rotation offset")]
    [SerializeField] private float maxRotX = 2f;
    [Tooltip("Max Z-axis rotation offset")]
    [SerializeField] private float maxRotZ = 5f;

    [Header("References")]
    [SerializeField] private SplineMover splineMover;
    [SerializeField] private SplineContainer splineContainer;

    // pooled objects
    private List<List<GameObject>> FilledObjectPools = new List<List<GameObject>>();
    private List<GameObject> hookPool = new List<GameObject>();

    private int currentPatternIndex;
    private float totalPigWeight;
    private bool spawnReversed;
    private float timer;
    private float nextSpawnTime;
    private SplineTransformSampler rotSampler; // cache once


    /// <summary>
    /// A static interval collapses the range to (spawnInterval, spawnInterval), so the Random.Range
    /// calls in Awake and Update return exactly spawnInterval without a separate branch.
    /// </summary>
    private void OnValidate()
    {
        // keep static range in sync
        if (useStaticSpawnInterval)
        {
            spawnIntervalRange = new Vector2(spawnInterval, spawnInterval);
        }
    }
    /// <summary>
    /// rotSampler is cached before pre-warming because CreatePooledObject reads it to decide
    /// whether to strip FakeHingePhysics.
    /// </summary>
    private void Awake()
    {
        // cache the sampler once - no need to GetComponent every spawn
        rotSampler = GetComponent<SplineTransformSampler>();

        // compute weighted-pool
        totalPigWeight = pigEntries.Sum(e => e.weight);

        // pre-warm pigs by type
        int initial = poolSizePerType;
        // FilledObjectPools[i] belongs to pigEntries[i]. GetPigFromPool relies on this index
        // pairing, so the two lists must stay in the same order.
        foreach (var entry in pigEntries)
        {
            var list = new List<GameObject>();
            for (int n = 0; n < initial; n++)
            {
                var obj = CreatePooledObject(entry.prefab);
                list.Add(obj);
            }
            FilledObjectPools.Add(list);
        }

        // pre-warm empty hooks
        for (int n = 0; n < initial; n++)
        {
            var obj = CreatePooledObject(emptyHookPrefab);
            hookPool.Add(obj);
        }
        nextSpawnTime = Random.Range(spawnIntervalRange.x, spawnIntervalRange.y);
    }

    /// <summary>
    /// Fast populate waits one frame, so it runs after the Start of every object loaded with the
    /// scene.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        if (fastPopulate) FastPopulateSpline();
    }

    /// <summary>
    /// A null prefab gives a bare "Empty hook" object under this spawner. Objects start inactive,
    /// and being inactive is what marks them as free in the pool.
    /// </summary>
    private GameObject CreatePooledObject(GameObject prefab)
    {
        // Instantiate
        GameObject obj;
        if (prefab != null)
            obj = Instantiate(prefab, transform);
        else
        {
            obj = new GameObject("Empty hook");
            obj.transform.parent = transform;
        }

        // Initialize inactive
        obj.SetActive(false);

        // setup FakeHingePhysics
        //if there is something to rotate, then remove all rotation stuff for optimization
        if (rotSampler != null || removePhysics)
        {
            var hanger = obj.GetComponentInChildren<FakeHingePhysics>();
            if (hanger != null) Destroy(hanger);
        }

        return obj;
    }

    /// <summary>
    /// Spawns at spline t = 0, or at t = 1 while the mover runs backwards.
    /// </summary>
    private void Update()
    {
        // detect direction from SplineMover
        spawnReversed = splineMover.GetDirection < 0;

        timer += Time.deltaTime;
        // Scaled time is used, so spawning stops while Time.timeScale is 0.
        if (timer < nextSpawnTime) return;

        // choose item from pattern
        bool shouldSpawnPig = spawnPattern[currentPatternIndex];
        currentPatternIndex = (currentPatternIndex + 1) % spawnPattern.Length;

        // get inactive object
        GameObject newObj = shouldSpawnPig
            ? GetPigFromPool()
            : GetFromPool(hookPool, emptyHookPrefab);

        // The pattern step is already consumed and the timer is not reset. The next frame retries
        // with the following pattern entry.
        if (newObj == null)
        {
            Debug.LogWarning($"No free {(shouldSpawnPig ? "pig" : "hook")} available in pool. Skipping spawn.");
            return;
        }

        // determine normalized spline position for spawn
        float spawnPos = spawnReversed ? 1f : 0f;

        // get world position on spline
        Vector3 worldPos = splineContainer.transform.TransformPoint(splineContainer.Spline.EvaluatePosition(spawnPos));

        // place object on spline at the correct location
        newObj.transform.position = worldPos;

        // randomizations
        if (shouldSpawnPig)
        {
            ApplyPigRandomization(newObj);
        }

        //set active to enable the pigs attached to the sampler and hinge
        newObj.SetActive(true);

        // register with mover at spawn point s
        splineMover.AddObject(newObj);

        // reset timer
        timer = 0f;
        // A new interval is drawn after every successful spawn.
        nextSpawnTime = Random.Range(spawnIntervalRange.x, spawnIntervalRange.y);
    }

    /// <summary>
    /// Expects the hierarchy pig &gt; pivot &gt; model and does nothing otherwise. The X and Z
    /// rotations are replaced and Y is kept.
    /// </summary>
    private void ApplyPigRandomization(GameObject pigObj)
    {
        // Navigate into FilledModelPivot > FilledModel
        var modelPivot = pigObj.transform.childCount > 0 ? pigObj.transform.GetChild(0) : null;
        var model = modelPivot != null && modelPivot.childCount > 0 ? modelPivot.GetChild(0) : null;
        if (model != null)
        {
            // random scale
            float s = Random.Range(scaleRange.x, scaleRange.y);
            model.localScale = Vector3.one * s;

            // random rotation offset
            float rotX = Random.Range(-maxRotX, maxRotX);
            float rotZ = Random.Range(-maxRotZ, maxRotZ);
            Vector3 e = model.localEulerAngles;
            model.localEulerAngles = new Vector3(rotX, e.y, rotZ);
        }
    }
    int CountPattern(bool flag)
    {
        int cnt = 0;
        foreach (var p in spawnPattern) if (p == flag) cnt++;
        return cnt;
    }

    /// <summary>
    /// Covers every pooled pig, active or not, and includes inactive children, so pigs still in the
    /// pool already carry the flag when spawned. Hooks are not touched.
    /// </summary>
    public void SetInteractAll(bool canInteract)
    {
        for (int i = 0; i < FilledObjectPools.Count; i++)
        {
            var pool = FilledObjectPools[i];
            for (int j = 0; j < pool.Count; j++)
            {
                GenericInteractable interactable = pool[j].GetComponentInChildren<GenericInteractable>(true);

                if (interactable != null)
                {
                    Debug.Log("disabled interact", this);
                    interactable.CanInteract = canInteract;
                }
            }

        }
    }

    /// <summary>
    /// Weighted pick. With weights {1, 3} the total is 4, and a pick of 2.5 passes cum 1 but fits
    /// cum 4, so the second type is chosen. pigEntries must not be empty.
    /// </summary>
    private GameObject GetPigFromPool()
    {
        float pick = Random.Range(0f, totalPigWeight);
        float cum = 0f;
        for (int i = 0; i < pigEntries.Count; i++)
        {
            cum += pigEntries[i].weight;
            if (pick <= cum)
            {
                return GetFromPool(FilledObjectPools[i], pigEntries[i].prefab);
            }
        }
        // fallback
        return GetFromPool(FilledObjectPools.Last(), pigEntries.Last().prefab);
    }

    /// <summary>
    /// Returns null when nothing is inactive and growth is off or the cap is reached.
    /// </summary>
    private GameObject GetFromPool(List<GameObject> pool, GameObject prefab)
    {
        // find inactive
        foreach (var o in pool)
            if (!o.activeInHierarchy) return o;

        // grow if allowed
        if (allowPoolGrowth && (maxPoolSizePerType <= 0 || pool.Count < maxPoolSizePerType))
        {
            var o = CreatePooledObject(prefab);
            pool.Add(o);
            return o;
        }

        return null;
    }

    /// <summary>
    /// Resetting the index keeps it in range when the new pattern is shorter. The pattern must not
    /// be empty.
    /// </summary>
    public void SetSpawnPattern(bool[] newPattern)
    {
        spawnPattern = newPattern;
        currentPatternIndex = 0;
    }

    /// <summary>
    /// Update reads the container on every spawn, so a swap applies from the next spawn.
    /// </summary>
    public void SetSplineContainer(SplineContainer newContainer)
    {
        splineContainer = newContainer;
    }

    /// <summary>
    /// Populates the existing spline fully with pigs and empty hooks.
    /// Should be called only when game is starting.
    /// </summary>
    public void FastPopulateSpline()
    {
        if (splineContainer == null || splineMover == null)
        {
            Debug.LogWarning("SplineContainer or SplineMover is null. Cannot fast populate.");
            return;
        }

        // Get length of the spline
        float splineLength = splineContainer.Spline.GetLength();

        // Average spawn interval in seconds
        float avgInterval = useStaticSpawnInterval
            ? spawnInterval
            : (spawnIntervalRange.x + spawnIntervalRange.y) / 2f;

        // Estimate how many items should fit based on spline length and movement speed
        float speed = splineMover.GetMovespeed; // in units per second

        // Speed is a divisor in the count below, so zero or negative speed aborts.
        if (speed <= 0f)
        {
            Debug.LogWarning("SplineMover speed is 0 or negative. Cannot fast populate.");
            return;
        }

        // Calculate number of items we can fit
        int estimatedCount = Mathf.FloorToInt(splineLength / speed / avgInterval);

        // Start in pattern
        int patternStart = 0;

        // Count = floor(length / speed / interval). For length 50, speed 5 and interval 1 this
        // gives 10 items at distances 0, 5 … 45, the same spacing that timed spawning produces.
        for (int i = 0; i < estimatedCount; i++)
        {
            // Distance where item should spawn
            float spawnDistance = i * avgInterval * speed; // ensures spacing based on movement

            // Skip if this distance is beyond spline length
            if (spawnDistance >= splineLength) continue;

            // Determine whether this position is a pig or a hook based on spawn pattern
            bool isPig = spawnPattern[patternStart];
            patternStart = (patternStart + 1) % spawnPattern.Length;

            GameObject newObj = isPig ? GetPigFromPool() : GetFromPool(hookPool, emptyHookPrefab);

            // The slot is left empty, but the pattern has still advanced.
            if (newObj == null)
            {
                Debug.LogWarning($"No free {(isPig ? "pig" : "hook")} available in pool during fast populate.");
                continue;
            }

            // Apply pig randomizations
            if (isPig)
            {
                ApplyPigRandomization(newObj);
            }

            // Activate and register it at the right place
            newObj.SetActive(true);
            splineMover.AddObjectWithDistance(newObj, spawnDistance);
        }
    }
}
