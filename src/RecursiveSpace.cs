/*
 * Builds a seemingly endless space by placing copies of ObjectToCopy on a cubic grid of cells
 * around the original, one shell per recursion level, and by moving the player back one cell
 * whenever they cross half a cell from the center cell. Copies are cloned from a temporary
 * template that has been stripped down to a fixed set of component types. They are instantiated
 * nearest-first, optionally spread over frames, and their RecursiveSpaceSyncedTransform children
 * copy the active state and local transform of the matching originals every Update. Activation
 * spawns copies, reveals pre-spawned ones, or interrupts a running pre-spawn and finishes it
 * normally. Deactivation hides the copies and then destroys them in batches. Changing the cell
 * size moves the copies along a curve over growDuration.
 */
using System;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Needs PlayerData.instace to be set, with playerTransform and playerController, before Start runs
/// and whenever a spawn or teleport happens.
/// </summary>
public class RecursiveSpace : MonoBehaviour
{
    [Header("Configuration")]
    [SerializeField] private float cubesize = 5f;
    /// <summary>
    /// World-space shift of the center cell from this transform. Every position, gizmo and teleport
    /// check adds it.
    /// </summary>
    [SerializeField] private Vector3 offset = Vector3.zero;
    /// <summary>
    /// Number of shells around the center. Shell n holds the cells whose largest absolute
    /// coordinate equals n, so a full shell has (2n+1)^3 - (2n-1)^3 cells: 26 for level 1 and 98
    /// for level 2. Four full levels give 9^3 - 1 = 728 copies.
    /// </summary>
    [Range(1, 4)][SerializeField] private int recursionAmount = 1;
    /// <summary>
    /// The normal spawn loops read this only when waitAfterSpawn is set. The pre-spawn loops use it
    /// in a modulo regardless, so it must stay at least 1 or the integer modulo throws.
    /// </summary>
    [MinValue(1)][ShowIf("waitAfterSpawn")][Tooltip("Amount of spawns before it waits a frame")][SerializeField] private int spawnsPerFrame = 1;
    /// <summary>
    /// Seconds a size change takes. A value of 0 or less makes the curve jump straight to its end
    /// in a single frame.
    /// </summary>
    public float growDuration = 1f;
    /// <summary>
    /// Curve assigned in Start and restored after every finished size change and by ResetGrowCurve.
    /// </summary>
    [SerializeField] private AnimationCurve defaultCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Invoked after each teleport with the player's position from before the move.
    /// </summary>
    [SerializeField] private UnityEvent<Vector3> onTeleport;
    [SerializeField] private GameObject ObjectToCopy;
    /// <summary>
    /// With stripoutsides set, cells of level 2 and above whose distance from the center in cell
    /// units exceeds level * sphereFactor are skipped. At level 2 with 1.6 the limit is 3.2, so
    /// corner (2,2,2), at about 3.46, is dropped and (2,2,1), at 3, is kept.
    /// </summary>
    [RangeStep(1f, 2f, 0.1f)] [ShowIf("stripoutsides")] public float sphereFactor = 1.6f; // Adjust this factor to control sphere width
    [SerializeField] bool waitAfterSpawn;
    [SerializeField] bool stripoutsides;

    [Header("Status")]
    [SerializeField] private bool _active;
    /// <summary>
    /// The setter calls Activate or Deactivate only when the value changes; both methods also guard
    /// against repeat calls themselves.
    /// </summary>
    public bool active
    {
        get { return _active; }
        set
        {
            if (_active != value)
            {
                if (value)
                    Activate();
                else
                    Deactivate();
            }
        }
    }

    [SerializeField] bool disableDebugVisuals;
    [Header("Events")]
    public UnityEvent onActivate = new UnityEvent();
    public UnityEvent onDeActivate = new UnityEvent();
    /// <summary>
    /// Restores the growDuration captured in Start. Before Start has run the stored value is still
    /// 0.
    /// </summary>
    public void ResetDuration()
    {
        growDuration = defaultDuration;
    }
    /// <summary>
    /// Restores the size captured in Start. Update then moves the copies to it over growDuration.
    /// </summary>
    public void ResetSize()
    {
        cubesize = defaultSize;
    }

    public float GetSize
    {
        get { return cubesize; }
    }

    [Header("Pre-spawn Settings")]
    [SerializeField] private bool showPreSpawnProgress = false;
    /// <summary>
    /// Extra delay in seconds after each pre-spawned copy; 0 means frame-based pacing only.
    /// </summary>
    [SerializeField] private float timeBetweenPreSpawns = 0f;



    /// <summary>
    /// Set only when a pre-spawn ends without being interrupted by Activate. Activate then just
    /// reveals and repositions the copies.
    /// </summary>
    private bool isPreSpawned = false;
    /// <summary>
    /// True while PreSpawnCoroutine runs. It blocks a second pre-spawn and tells Activate to
    /// interrupt the running one instead of spawning again.
    /// </summary>
    private bool isPreSpawning = false;
    private bool activateAfterPreSpawn = false;
    /// <summary>
    /// Polled by InterruptiblePreSpawn before each copy. Activate and Deactivate set it, and
    /// PreSpawnCoroutine clears it when it ends.
    /// </summary>
    private bool stopPreSpawning = false;
    /// <summary>
    /// Records that the component was active when disabled, so OnEnable can call Activate again.
    /// </summary>
    private bool reactivateOnEnable = false;

    /// <summary>
    /// Spacing the copies are actually placed at while a size change is running. Update compares it
    /// to cubesize to decide whether to animate.
    /// </summary>
    private float actualSize;
    /// <summary>
    /// Seconds elapsed in the current size change; reset to 0 when it ends.
    /// </summary>
    private float growTimer = 0f;

    private float defaultSize;
    private float defaultDuration;
    /// <summary>
    /// Cells a pre-spawn had not reached when it was interrupted. PreSpawnCoroutine hands them to
    /// ContinueNormalSpawning, then clears the list.
    /// </summary>
    private List<(Vector3Int position, int level)> remainingPositions = new List<(Vector3Int, int)>();
    /// <summary>
    /// A value of -1 means no size change is running. The first animated frame stores the starting
    /// spacing here.
    /// </summary>
    private float startSize = -1f;
    private AnimationCurve growCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Lets UpdateSpawnedCopies run. Update sets it while the sizes differ, and it is cleared when
    /// a size change finishes.
    /// </summary>
    private bool updateSize = false;
    private List<DistortionEnteringLogic> logicsToUpdate = new();

    private Dictionary<int, List<Vector3Int>> cachedGridPositions = new();

    // Track spawned objects for recursion level
    private List<(GameObject gameObject, Vector3Int gridPosition)> spawnedCopies = new List<(GameObject, Vector3Int)>();
    /// <summary>
    /// Grid cells already filled, including the center cell (0,0,0) for the original.
    /// GetValidPositionsForLevel skips these, so the set must be cleared before a fresh spawn.
    /// </summary>
    private HashSet<Vector3Int> occupiedPositions = new HashSet<Vector3Int>();

    /// <summary>
    /// Teleporters registered through RecursiveSpaceTransform; each is given the offset of every
    /// teleport.
    /// </summary>
    private List<RecursiveSpaceTransformTeleporter> RecursiveSpaceTransforms = new List<RecursiveSpaceTransformTeleporter>();

    /// <summary>
    /// Every RecursiveSpaceSyncedTransform found under ObjectToCopy, used to match copies by
    /// hierarchy path.
    /// </summary>
    private List<RecursiveSpaceSyncedTransform> originalSyncedTransforms = new List<RecursiveSpaceSyncedTransform>();

    /// <summary>
    /// Maps each original synced transform to its counterparts in every spawned copy.
    /// SyncTransforms walks it each frame.
    /// </summary>
    private Dictionary<RecursiveSpaceSyncedTransform, List<RecursiveSpaceSyncedTransform>> syncedTransformsMap = new Dictionary<RecursiveSpaceSyncedTransform, List<RecursiveSpaceSyncedTransform>>();

    /// <summary>
    /// Reusable buffers so SyncTransforms allocates nothing per frame and can iterate snapshots
    /// while the lists and dictionary change.
    /// </summary>
    private readonly List<RecursiveSpaceSyncedTransform> originalCache = new List<RecursiveSpaceSyncedTransform>();
    private readonly List<RecursiveSpaceSyncedTransform> copyCache = new List<RecursiveSpaceSyncedTransform>();
    private readonly List<RecursiveSpaceSyncedTransform> keysToRemove = new List<RecursiveSpaceSyncedTransform>();

    /// <summary>
    /// Component types that survive RemoveComponents on the template. The match uses the exact
    /// runtime type from GetType, so a subclass of a listed type is removed.
    /// </summary>
    private static readonly HashSet<Type> allowedTypes;

    static RecursiveSpace()
    {
        allowedTypes = new HashSet<Type>
        {
            typeof(Transform),
            typeof(MeshRenderer),
            typeof(SkinnedMeshRenderer),
            typeof(MeshFilter),
            typeof(GravityShifterFromPoints),
            typeof(UnityEngine.VFX.VisualEffect),
            typeof(UnityEngine.VFX.Utility.VFXPropertyBinder),
            typeof(RecursiveSpaceSyncedTransform),
            typeof(DistortionEnteringLogic),
            typeof(AttachToPlayer),
            typeof(LODGroup)
        };
    }
    /// <summary>
    /// Cached player transform. Update fetches it again from PlayerData if it is missing.
    /// </summary>
    private Transform playerTransform;
    /// <summary>
    /// Stripped clone that every copy is instantiated from. It is destroyed once a spawn run
    /// finishes.
    /// </summary>
    private GameObject spawnedTempObj;
    private bool hasRemovedComponents = false;

    /// <summary>
    /// Records the defaults that the Reset methods restore, and hides the source while inactive.
    /// </summary>
    private void Start()
    {
        playerTransform = PlayerData.instace.playerTransform;
        if (ObjectToCopy != null)
        {
            FindOriginalSyncedTransforms();
        }
        actualSize = cubesize;

        // Reads the active property, which returns _active, so the field keeps its serialized
        // value here.
        _active = active;
        growCurve = defaultCurve;
        defaultDuration = growDuration;
        defaultSize = cubesize;

        // The source stays hidden until Activate shows it, so copies cloned from it before that
        // can start inactive.
        if (ObjectToCopy != null && !_active)
        {
            ObjectToCopy.SetActive(false);
        }
        // A serialized true must be cleared first, otherwise Activate's guard would return without
        // spawning anything.
        if (_active)
        {
            _active = false;
            Activate();
        }

    }

    /// <summary>
    /// Marks every RecursiveSpaceSyncedTransform under ObjectToCopy, inactive ones included, as an
    /// original. Each one gets an empty copy list. Clearing the map drops any copies registered
    /// before, so this runs before each spawn.
    /// </summary>
    private void FindOriginalSyncedTransforms()
    {
        // Clear any existing data
        originalSyncedTransforms.Clear();
        syncedTransformsMap.Clear();

        // Mark all found transforms as originals and add to tracking structures
        RecursiveSpaceSyncedTransform[] allTransforms = ObjectToCopy.GetComponentsInChildren<RecursiveSpaceSyncedTransform>(true);
        foreach (var syncedTransform in allTransforms)
        {
            syncedTransform.isOriginal = true;
            syncedTransform.originalTransform = syncedTransform.transform;
            syncedTransform.previousActiveState = syncedTransform.gameObject.activeSelf;

            // Register this original object
            originalSyncedTransforms.Add(syncedTransform);
            syncedTransformsMap[syncedTransform] = new List<RecursiveSpaceSyncedTransform>();
        }
    }

    /// <summary>
    /// Passes the teleport offset to every registered teleporter.
    /// </summary>
    private void TriggerTeleportTransform(Vector3 relativePos)
    {
        foreach (RecursiveSpaceTransformTeleporter rep in RecursiveSpaceTransforms)
        {
            rep.TriggerTeleport(relativePos);
        }
    }

    /// <summary>
    /// Adds without a duplicate check, so a teleporter registered twice is triggered twice per
    /// teleport.
    /// </summary>
    public void RecursiveSpaceTransform(RecursiveSpaceTransformTeleporter rep)
    {
        RecursiveSpaceTransforms.Add(rep);
    }

    /// <summary>
    /// Acts only while active and only for a tracked original. The copies are hidden, not
    /// destroyed, and the original is dropped from both tracking structures so it is no longer
    /// matched or synced.
    /// </summary>
    public void HandleOriginalDestroyed(RecursiveSpaceSyncedTransform original)
    {
        // If recursion is active and this original is being tracked
        if (_active && syncedTransformsMap.ContainsKey(original))
        {
            // Deactivate all corresponding copies
            foreach (var copy in syncedTransformsMap[original])
            {
                if (copy != null)
                {
                    copy.gameObject.SetActive(false);
                }
            }

            // Remove from tracking
            syncedTransformsMap.Remove(original);
            originalSyncedTransforms.Remove(original);
        }
    }

    public Vector3 GetOffset()
    {
        return offset;
    }

    /// <summary>
    /// Returns the target size, not the animated actualSize, so during a size change it can differ
    /// from where the copies currently sit.
    /// </summary>
    public float GetCubeSize()
    {
        return cubesize;
    }

    /// <summary>
    /// Full spawn run. It clears the old copies, reserves the center cell, builds the template,
    /// gathers every shell up to recursionAmount, sorts the cells by distance to the player and
    /// then instantiates them.
    /// </summary>
    private IEnumerator SpawnSurroundingCopies()
    {
        if (ObjectToCopy == null)
        {
            Debug.LogWarning("RecursiveSpace: ObjectToCopy is not assigned!");
            yield break;
        }

        // Clear any existing copies
        ClearSpawnedCopies();
        occupiedPositions.Clear();

        // Mark the original cube's position as occupied
        occupiedPositions.Add(Vector3Int.zero);
        // Object.Destroy is deferred to the end of the frame, so the template is given a frame for
        // its removed components to disappear before anything is cloned from it.
        yield return StartCoroutine(CreateTempObject());
        // Spawn copies level by level, from innermost to outermost

        List<(Vector3Int position, int level)> allSortedPositions = new List<(Vector3Int, int)>();

        // Gather all valid positions from all levels
        for (int level = 1; level <= recursionAmount; level++)
        {
            List<Vector3Int> validPositions = GetValidPositionsForLevel(level);
            foreach (var pos in validPositions)
            {
                allSortedPositions.Add((pos, level));
            }
        }

        // Sorting by distance to the player makes the nearest cells appear first when spawning is
        // spread over several frames.
        Vector3 referencePoint = PlayerData.instace.playerTransform.position;

        // Sort all positions by distance
        allSortedPositions.Sort((a, b) =>
        {
            Vector3 posA = transform.position + offset + (Vector3)a.position * cubesize;
            Vector3 posB = transform.position + offset + (Vector3)b.position * cubesize;

            float distA = Vector3.Distance(posA, referencePoint);
            float distB = Vector3.Distance(posB, referencePoint);

            return distA.CompareTo(distB);
        });

        // Spawn all positions by distance
        yield return StartCoroutine(SpawnByDistance(allSortedPositions));

        // The template is cloned before Activate shows ObjectToCopy, so copies can start inactive.
        // They are revealed only if the space is still active when spawning ends.
        if (_active)
            SetSpawnedObjectsActive(true);
    }

    /// <summary>
    /// Scans the cube from -level to level on each axis and keeps unoccupied cells that lie on its
    /// outer surface. Level 1 yields the 26 neighbors of the center. Cells already in
    /// occupiedPositions are left out, so calling it again after spawning returns fewer or no
    /// cells.
    /// </summary>
    private List<Vector3Int> GetValidPositionsForLevel(int level)
    {
        List<Vector3Int> validPositions = new List<Vector3Int>();

        // Generate positions only on the outer shell of the current level
        for (int x = -level; x <= level; x++)
        {
            for (int y = -level; y <= level; y++)
            {
                for (int z = -level; z <= level; z++)
                {
                    Vector3Int pos = new Vector3Int(x, y, z);

                    // Skip this position if it's already occupied
                    if (occupiedPositions.Contains(pos))
                        continue;

                    // Only process positions on the outer layer of this recursion level
                    if (Mathf.Abs(x) == level || Mathf.Abs(y) == level || Mathf.Abs(z) == level)
                    {
                        // Level 1 is never trimmed; the sphere limit only applies from level 2
                        // outward.
                        if (level > 1)
                        {
                            float maxDistanceFromCenter = (level * sphereFactor);
                            Vector3 posDir = new Vector3(x, y, z);
                            if (posDir.magnitude > maxDistanceFromCenter)
                            {
                                if (stripoutsides)
                                {
                                    continue; // if the position is outside the wanted space, skip it
                                }
                            }
                        }

                        validPositions.Add(pos);
                    }
                }
            }
        }

        return validPositions;
    }

    /// <summary>
    /// Instantiates a copy at each cell in the given order. It stops early if the space is
    /// deactivated, and it destroys the template after the loop either way. The level is used only
    /// in the copy's name.
    /// </summary>
    private IEnumerator SpawnByDistance(List<(Vector3Int, int)> sortedPositions)
    {
        int spawns = 0;

        // Now spawn all positions from innermost to outermost level
        foreach (var (pos, level) in sortedPositions)
        {
            if (!_active)
                break;
            occupiedPositions.Add(pos);
            // Calculate cube position
            Vector3 position = transform.position + offset + ((Vector3)pos * cubesize);
            // Create cube
            GameObject newCopy = Instantiate(spawnedTempObj, position, spawnedTempObj.transform.rotation);
            newCopy.name = $"{spawnedTempObj.name}_Copy_L{level}_{pos.x}_{pos.y}_{pos.z}";
            // Parenting keeps the world position and ties each copy's lifetime to this object.
            newCopy.transform.parent = transform;
            // Store reference and position
            spawnedCopies.Add((newCopy, pos));
            // Set up synced transform references in the new copy
            SetUpSyncedTransformsInCopy(newCopy);
            // With waitAfterSpawn set, it yields once every spawnsPerFrame copies. For example, 98
            // cells at 10 per frame take 10 frames.
            if (waitAfterSpawn)
            {
                spawns++;
                if (spawns >= spawnsPerFrame)
                {
                    spawns = 0;
                    yield return null;
                }
            }
        }
        Debug.Log("Removed temp");
        Destroy(spawnedTempObj);

    }

    /// <summary>
    /// Clones ObjectToCopy at the player position + (500, 500, 500), because subtracting
    /// Vector3.one * -500 adds 500 on each axis; a player at the origin gives (500,500,500). It
    /// then strips the clone and yields one frame so the deferred component destruction finishes.
    /// </summary>
    private IEnumerator CreateTempObject()
    {
        spawnedTempObj = Instantiate(ObjectToCopy, PlayerData.instace.playerTransform.position - (Vector3.one * -500), ObjectToCopy.transform.rotation);
        RemoveComponents(spawnedTempObj);
        yield return null;
    }

    /// <summary>
    /// Spawns the cells of a single level, nearest to the player first. removeTemp decides whether
    /// the template is destroyed afterwards.
    /// </summary>
    private IEnumerator SpawnRecursionLevel(int level, bool removeTemp)
    {
        int spawns = 0;


        if (hasRemovedComponents)
        {
            yield return null;
        }

        // Generate all valid positions for this level
        List<Vector3Int> validPositions = GetValidPositionsForLevel(level);
        // CRITICAL: Sort positions by distance to reference point (usually player)

        // Get reference point - typically the player
        Vector3 referencePoint = PlayerData.instace.playerTransform.position;

        validPositions.Sort((a, b) =>
        {
            // Calculate world positions
            Vector3 posA = transform.position + offset + ((Vector3)a * cubesize);
            Vector3 posB = transform.position + offset + ((Vector3)b * cubesize);

            // Calculate distances to reference point
            float distA = Vector3.Distance(posA, referencePoint);
            float distB = Vector3.Distance(posB, referencePoint);

            // Sort by ascending distance
            return distA.CompareTo(distB);
        });

        foreach (Vector3Int pos in validPositions)
        {
            occupiedPositions.Add(pos);
            // Calculate cube position
            Vector3 position = transform.position + offset + ((Vector3)pos * cubesize);
            // Create cube
            GameObject newCopy = Instantiate(spawnedTempObj, position, spawnedTempObj.transform.rotation);
            newCopy.name = $"{spawnedTempObj.name}_Copy_L{level}_{pos.x}_{pos.y}_{pos.z}";
            newCopy.transform.parent = transform;
            // Store reference and position
            spawnedCopies.Add((newCopy, pos));
            // Set up synced transform references in the new copy
            SetUpSyncedTransformsInCopy(newCopy);
            if (waitAfterSpawn)
            {
                spawns++;
                if (spawns >= spawnsPerFrame)
                {
                    spawns = 0;
                    yield return null;
                }
            }
        }


        if (removeTemp)
        {
            Debug.Log("Removed temp");
            Destroy(spawnedTempObj); // remove for reuse
        }
    }

    /// <summary>
    /// Any GameObject carrying a RecursiveSpaceKeepComponents keeps all of its components. This
    /// does not extend to its children unless they carry one too. On every other object in the
    /// hierarchy, each component whose exact type is not in allowedTypes is destroyed at the end of
    /// the frame.
    /// </summary>
    private void RemoveComponents(GameObject obj)
    {
        //Expensive! only do once
        if (obj == null) return;

        // When destroying objects, use a batch approach:
        RecursiveSpaceKeepComponents[] components = obj.GetComponentsInChildren<RecursiveSpaceKeepComponents>(true);
        HashSet<GameObject> keptObjects = new HashSet<GameObject>(components.Length);
        foreach (var component in components)
        {
            keptObjects.Add(component.gameObject);
        }

        // Process all components at once to determine what to destroy
        Component[] componentArray = obj.GetComponentsInChildren<Component>(true);
        for (int i = 0; i < componentArray.Length; i++)
        {
            Component comp = componentArray[i];
            if (comp == null)
                continue;

            if (keptObjects.Contains(comp.gameObject))
                continue;

            // Check allowed types in one step
            if (!allowedTypes.Contains(comp.GetType()))
            {
                Destroy(comp);
            }
        }

    }
    /// <summary>
    /// Pairs each synced transform in a new copy with the original at the same hierarchy path
    /// relative to its root. The copy then points at that original, starts with the same active
    /// state and is registered in the original's list. If sibling names are duplicated, the first
    /// original with a matching path wins.
    /// </summary>
    private void SetUpSyncedTransformsInCopy(GameObject copy)
    {
        RecursiveSpaceSyncedTransform[] copyTransforms = copy.GetComponentsInChildren<RecursiveSpaceSyncedTransform>(true);

        foreach (var copyTransform in copyTransforms)
        {
            // Find the corresponding original based on hierarchy path
            string copyPath = GetRelativePath(copyTransform.transform, copy.transform);

            foreach (var originalTransform in originalSyncedTransforms)
            {
                string originalPath = GetRelativePath(originalTransform.transform, ObjectToCopy.transform);

                if (copyPath == originalPath)
                {
                    // Set up this copy to mirror the original
                    copyTransform.isOriginal = false;
                    copyTransform.originalTransform = originalTransform.transform;
                    copyTransform.UpdateLastTransform();
                    // Copying the state here lets the first SyncTransforms pass compare against a
                    // matching previousActiveState.
                    copyTransform.gameObject.SetActive(originalTransform.gameObject.activeSelf);
                    copyTransform.previousActiveState = originalTransform.gameObject.activeSelf;


                    // Register this copy
                    syncedTransformsMap[originalTransform].Add(copyTransform);
                    break;
                }
            }
        }
    }

    // Helper method to get relative path from child to parent
    private string GetRelativePath(Transform child, Transform parent)
    {
        if (child == parent)
            return "";

        if (child.parent == parent)
            return child.name;

        return GetRelativePath(child.parent, parent) + "/" + child.name;
    }

    /// <summary>
    /// For each original it compares the active state and local position, rotation and scale with
    /// the values cached on the original. Only when something differs are the caches updated and
    /// the change pushed to every copy. Local values are copied, so copies rely on the same
    /// hierarchy layout as the source.
    /// </summary>
    private void SyncTransforms()
    {
        // Copy keys once to a buffer
        originalCache.Clear();
        originalCache.AddRange(syncedTransformsMap.Keys);

        // first sync
        foreach (var original in originalCache)
        {
            // Unity's overloaded == treats destroyed objects as null, so destroyed originals are
            // skipped here and removed in the second pass.
            if (original == null) continue;
            if (!syncedTransformsMap.TryGetValue(original, out var copies))
                continue;

            bool originalActive = original.gameObject.activeSelf;
            bool stateChanged = originalActive != original.previousActiveState;
            bool transformChanged =
                original.transform.localPosition != original.lastPosition ||
                original.transform.localRotation != original.lastRotation ||
                original.transform.localScale != original.lastScale;

            if (!stateChanged && !transformChanged)
                continue;

            // Update cache once
            original.previousActiveState = originalActive;
            original.UpdateLastTransform();

            // Copy the copy-list to a buffer
            copyCache.Clear();
            copyCache.AddRange(copies);

            bool needsCleanup = false;

            foreach (var copy in copyCache)
            {
                if (copy == null)
                {
                    needsCleanup = true;
                    continue;
                }
                if (stateChanged)
                {
                    copy.gameObject.SetActive(originalActive);
                }

                // Inactive originals only pass on their active state. Transform changes made while
                // hidden are pushed when the original becomes active again, because stateChanged
                // is then true.
                if (originalActive)
                {
                    var tf = copy.transform;
                    var ot = original.transform;
                    tf.localPosition = ot.localPosition;
                    tf.localRotation = ot.localRotation;
                    tf.localScale = ot.localScale;
                }
            }
            if (needsCleanup)
            {
                copies.RemoveAll(c => c == null);
            }
        }
        //second sweep

        // Clean up destroyed originals
        keysToRemove.Clear();
        // Keys are collected first because removing entries while enumerating Keys would throw.
        foreach (var key in syncedTransformsMap.Keys)
        {
            if (key == null)
                keysToRemove.Add(key);
        }
        foreach (var key in keysToRemove)
        {
            syncedTransformsMap.Remove(key);
        }
    }
    #region spawning
    /// <summary>
    /// Destroys every tracked copy at the end of the frame and empties each original's copy list.
    /// The originals stay registered as keys.
    /// </summary>
    private void ClearSpawnedCopies()
    {
        // Clear all spawned cubes
        foreach (var (gameObject, _) in spawnedCopies)
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
        spawnedCopies.Clear();

        // Clear old structure
        foreach (var copies in syncedTransformsMap.Keys)
        {
            syncedTransformsMap[copies].Clear();
        }
    }

    #endregion
    /// <summary>
    /// The curve applies to the current or next size change and is replaced by defaultCurve when
    /// that change finishes.
    /// </summary>
    public void SetGrowCurve(AnimationCurve curve)
    {
        growCurve = curve;
    }

    public void ResetGrowCurve()
    {
        growCurve = defaultCurve;
    }

    /// <summary>
    /// Moves every copy from the starting spacing toward cubesize along growCurve. Example: from 5
    /// to 10 over 1 s, after 0.5 s t is 0.5, the default ease curve gives 0.5, so actualSize is 7.5
    /// and the copy at grid (1,0,0) sits 7.5 from the center. LerpUnclamped lets curves overshoot,
    /// and the final spacing equals cubesize only if the curve evaluates to 1 at t = 1.
    /// </summary>
    private void UpdateSpawnedCopies()
    {
        if (!updateSize)
            return;
        // Returns with updateSize still set, so the next size change starts without another
        // trigger.
        if (cubesize == actualSize)
            return;

        // Capturing the start only once means a change of cubesize mid-animation keeps the
        // original starting spacing and just retargets the end.
        if (startSize < 0f)
            startSize = actualSize;

        growTimer += Time.deltaTime;

        float t = growDuration > 0f ? Mathf.Clamp01(growTimer / growDuration) : 1f;
        float curveValue = growCurve.Evaluate(t);

        actualSize = Mathf.LerpUnclamped(startSize, cubesize, curveValue);

        foreach (var (copy, grid) in spawnedCopies)
        {
            if (copy == null) continue;
            Vector3 newPos = this.transform.position + offset + ((Vector3)grid * actualSize);

            copy.transform.position = newPos;
        }

        if (growTimer >= growDuration)
        {
            startSize = -1f;
            growTimer = 0f;
            updateSize = false;

            //reset curve
            growCurve = defaultCurve;
            return;
        }
    }

    #region prespawning

    /// <summary>
    /// Builds the copies hidden ahead of time so a later Activate only has to reveal them. Ignored
    /// while a pre-spawn is running or already finished.
    /// </summary>
    [Button("Prespawn objects", EButtonEnableMode.Playmode)]
    public void PreSpawnObjects()
    {
        if (ObjectToCopy == null || isPreSpawned || isPreSpawning)
            return;

        StartCoroutine(PreSpawnCoroutine());
    }

    /// <summary>
    /// Same setup as a normal spawn, but sorted by distance from the center cell instead of the
    /// player. It spawns hidden copies and can be interrupted. At the end it either hands the
    /// unspawned cells to normal spawning or marks the set as pre-spawned.
    /// </summary>
    private IEnumerator PreSpawnCoroutine()
    {
        isPreSpawning = true;
        stopPreSpawning = false;

        if (showPreSpawnProgress)
            Debug.Log($"[RecursiveSpace] Starting pre-spawn for {gameObject.name}");

        ClearSpawnedCopies();
        occupiedPositions.Clear();
        occupiedPositions.Add(Vector3Int.zero);

        FindOriginalSyncedTransforms();
        yield return StartCoroutine(CreateTempObject());

        // Spawn all positions off-screen using iterator pattern
        List<(Vector3Int position, int level)> allSortedPositions = new List<(Vector3Int, int)>();

        for (int level = 1; level <= recursionAmount; level++)
        {
            List<Vector3Int> validPositions = GetValidPositionsForLevel(level);
            foreach (var pos in validPositions)
            {
                allSortedPositions.Add((pos, level));
            }
        }

        // Sort for better iteration feel
        Vector3 referencePoint = transform.position + offset;
        allSortedPositions.Sort((a, b) =>
        {
            Vector3 posA = transform.position + offset + ((Vector3)a.position * cubesize);
            Vector3 posB = transform.position + offset + ((Vector3)b.position * cubesize);

            float distA = Vector3.Distance(posA, referencePoint);
            float distB = Vector3.Distance(posB, referencePoint);

            return distA.CompareTo(distB);
        });

        // Use iterator pattern for interruptible pre-spawning
        yield return StartCoroutine(InterruptiblePreSpawn(allSortedPositions));

        // Check if we should continue with normal spawning
        if (stopPreSpawning && active)
        {
            SetSpawnedObjectsActive(true);
            if (remainingPositions.Count > 0)
            {
                yield return StartCoroutine(ContinueNormalSpawning(remainingPositions));
            }
            if (showPreSpawnProgress)
                Debug.Log($"[RecursiveSpace] Pre-spawn interrupted, continued with normal spawning");
        }
        else
        {
            isPreSpawned = true;
            if (showPreSpawnProgress)
                Debug.Log($"[RecursiveSpace] Pre-spawn completed for {gameObject.name}. " +
                         $"Total objects: {spawnedCopies.Count}");
        }

        // Clean up temp object
        if (spawnedTempObj != null)
        {
            Destroy(spawnedTempObj);
            spawnedTempObj = null;
        }

        isPreSpawning = false;
        stopPreSpawning = false;
        remainingPositions.Clear();
    }
    /// <summary>
    /// Spawns every given cell hidden with no interrupt check, paced by timeBetweenPreSpawns and
    /// spawnsPerFrame.
    /// </summary>
    private IEnumerator PreSpawnByDistance(List<(Vector3Int, int)> sortedPositions)
    {
        int spawns = 0;
        int totalSpawns = sortedPositions.Count;

        foreach (var (pos, level) in sortedPositions)
        {
            occupiedPositions.Add(pos);

            Vector3 position = transform.position + offset + ((Vector3)pos * cubesize);
            GameObject newCopy = Instantiate(spawnedTempObj, position, spawnedTempObj.transform.rotation);
            newCopy.name = $"{spawnedTempObj.name}_Copy_L{level}_{pos.x}_{pos.y}_{pos.z}";
            newCopy.transform.parent = transform;

            // IMPORTANT: Start the copy deactivated (off-screen)
            newCopy.SetActive(false);

            // Store reference
            spawnedCopies.Add((newCopy, pos));

            // Set up synced transforms
            SetUpSyncedTransformsInCopy(newCopy);

            // Show progress
            spawns++;
            // Progress is logged every 20 copies.
            if (showPreSpawnProgress && spawns % 20 == 0)
                Debug.Log($"[RecursiveSpace] Pre-spawn progress: {spawns}/{totalSpawns} ({(spawns * 100) / totalSpawns}%)");

            // WaitForSeconds setting
            if (timeBetweenPreSpawns > 0)
            {
                yield return new WaitForSeconds(timeBetweenPreSpawns);
            }

            // Normal frame-based spawning
            if (spawns % spawnsPerFrame == 0)
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// The parameter shadows the remainingPositions field; PreSpawnCoroutine passes that same list.
    /// Copies are placed with cubesize and stop if the space is deactivated.
    /// </summary>
    private IEnumerator ContinueNormalSpawning(List<(Vector3Int position, int level)> remainingPositions)
    {
        int spawns = 0;

        foreach (var (pos, level) in remainingPositions)
        {
            if (!_active)
                break;
            occupiedPositions.Add(pos);

            Vector3 position = transform.position + offset + ((Vector3)pos * cubesize);
            GameObject newCopy = Instantiate(spawnedTempObj, position, spawnedTempObj.transform.rotation);
            newCopy.name = $"{spawnedTempObj.name}_Copy_L{level}_{pos.x}_{pos.y}_{pos.z}";
            newCopy.transform.parent = transform;

            // Start activated since we're now in normal spawning mode
            newCopy.SetActive(true);

            spawnedCopies.Add((newCopy, pos));
            SetUpSyncedTransformsInCopy(newCopy);

            if (waitAfterSpawn)
            {
                spawns++;
                if (spawns >= spawnsPerFrame)
                {
                    spawns = 0;
                    yield return null;
                }
            }
        }

        if (showPreSpawnProgress)
            Debug.Log($"[RecursiveSpace] Completed normal spawning of {remainingPositions.Count} remaining objects");
    }

    /// <summary>
    /// Checks stopPreSpawning before each cell. On interrupt it copies every cell from the current
    /// index onward into remainingPositions and ends, so no cell is spawned twice or skipped.
    /// </summary>
    private IEnumerator InterruptiblePreSpawn(List<(Vector3Int position, int level)> sortedPositions)
    {
        int spawns = 0;
        int totalSpawns = sortedPositions.Count;

        for (int i = 0; i < sortedPositions.Count; i++)
        {
            // Check interrupt FIRST
            if (stopPreSpawning)
            {
                // Store remaining positions
                remainingPositions.Clear();
                for (int j = i; j < sortedPositions.Count; j++)
                {
                    remainingPositions.Add(sortedPositions[j]);
                }
                yield break;
            }

            // Important: Mark this position as occupied NOW
            var (pos, level) = sortedPositions[i];
            occupiedPositions.Add(pos);
            // Use actualSize instead of cubesize for consistency
            Vector3 position = transform.position + offset + ((Vector3)pos * actualSize);
            GameObject newCopy = Instantiate(spawnedTempObj, position, spawnedTempObj.transform.rotation);
            newCopy.name = $"{spawnedTempObj.name}_Copy_L{level}_{pos.x}_{pos.y}_{pos.z}";
            newCopy.transform.parent = transform;
            newCopy.SetActive(false);

            spawnedCopies.Add((newCopy, pos));
            SetUpSyncedTransformsInCopy(newCopy);

            // Progress and wait logic
            spawns++;
            // The percentage uses integer division: 20 of 98 gives 2000 / 98 = 20.
            if (showPreSpawnProgress && spawns % 20 == 0)
                Debug.Log($"[RecursiveSpace] Pre-spawn progress: {spawns}/{totalSpawns} ({(spawns * 100) / totalSpawns}%)");

            if (timeBetweenPreSpawns > 0)
                yield return new WaitForSeconds(timeBetweenPreSpawns);

            // With timeBetweenPreSpawns at 0.1 and spawnsPerFrame at 1, each copy waits 0.1 s and
            // then one more frame.
            if (spawns % spawnsPerFrame == 0)
                yield return null;
        }
    }
    #endregion
    /// <summary>
    /// Only sets the flag. UpdateSpawnedCopies still does nothing while actualSize already equals
    /// cubesize.
    /// </summary>
    public void ForceUpdateSize()
    {
        updateSize = true;
    }

    /// <summary>
    /// Only sets the target. The copies follow over growDuration, while the teleport boundary
    /// changes immediately.
    /// </summary>
    public void SetNewSize(float size)
    {
        cubesize = size;
    }

    public void SetNewDuration(float duration)
    {
        growDuration = duration;
    }
    /// <summary>
    /// Runs only while active, in this order: the size change, the synced-transform updates, then
    /// the teleport check.
    /// </summary>
    private void Update()
    {
        if (!_active) return;
        if (actualSize != cubesize)
        {
            updateSize = true;
        }

        UpdateSpawnedCopies();
        SyncTransforms();
        if (playerTransform == null)
        {
            playerTransform = PlayerData.instace.playerTransform;
            if (playerTransform == null)
            {
                return;
            }
        }
        // Player-based recursive teleport logic
        Vector3 localPlayerPos = playerTransform.position - (transform.position + offset);
        float halfSize = cubesize * 0.5f;

        // Calculate teleport offset if player has moved beyond half the cube size in any axis
        Vector3 teleportOffset = Vector3.zero;
        bool needsTeleport = false;

        // Example with cubesize 5: the half size is 2.5, so a local x of 2.6 gives an offset of -5
        // and puts the player at -2.4. That is the same spot in the neighboring identical cell.
        if (localPlayerPos.x > halfSize)
        {
            teleportOffset.x = -cubesize;
            needsTeleport = true;
        }
        else if (localPlayerPos.x < -halfSize)
        {
            teleportOffset.x = cubesize;
            needsTeleport = true;
        }

        if (localPlayerPos.y > halfSize)
        {
            teleportOffset.y = -cubesize;
            needsTeleport = true;
        }
        else if (localPlayerPos.y < -halfSize)
        {
            teleportOffset.y = cubesize;
            needsTeleport = true;
        }

        if (localPlayerPos.z > halfSize)
        {
            teleportOffset.z = -cubesize;
            needsTeleport = true;
        }
        else if (localPlayerPos.z < -halfSize)
        {
            teleportOffset.z = cubesize;
            needsTeleport = true;
        }

        // Apply teleport if needed
        if (needsTeleport)
        {
            // The position is captured before the move so the event receives where the player came
            // from.
            Vector3 oldPos = PlayerData.instace.playerTransform.position;
            PlayerData.instace.playerController.TeleportToPointInstant(playerTransform.position + teleportOffset);
            TriggerTeleportTransform(teleportOffset); // just for visual purpose
            onTeleport.Invoke(oldPos); // activate events
        }
    }

    /// <summary>
    /// Sets only the root of each copy, leaving the active states of children as they are.
    /// </summary>
    private void SetSpawnedObjectsActive(bool active)
    {
        foreach (var (gameObject, _) in spawnedCopies)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(active);
            }
        }
    }
    /// <summary>
    /// Picks one of three paths. A finished pre-spawn is revealed and moved to the current size. A
    /// running pre-spawn is told to stop and continue normally. Otherwise the originals are found
    /// again and a full spawn starts.
    /// </summary>
    [Button(null, EButtonEnableMode.Playmode)]
    public void Activate()
    {
        if (active) { return; }
        // The flag is set before the source check, so even without ObjectToCopy, Update runs the
        // teleport logic.
        _active = true;
        if (ObjectToCopy == null)
            return;

        if (isPreSpawned)
        {
            SetSpawnedObjectsActive(true);

            // Reposition with current cube size
            foreach (var (copy, grid) in spawnedCopies)
            {
                if (copy != null)
                {
                    // Moves each copy to cubesize, because pre-spawn placed them with actualSize
                    // and the size may have changed since.
                    Vector3 newPos = this.transform.position + offset + ((Vector3)grid * cubesize);
                    copy.transform.position = newPos;
                    Debug.Log($"[RecursiveSpace] Corrected position for {copy.name}: " +
                             $"gridPos={grid}, worldPos={newPos}");
                }
            }

            if (showPreSpawnProgress)
                Debug.Log($"[RecursiveSpace] Activated {spawnedCopies.Count} pre-spawned objects for {gameObject.name}");
        }
        else if (isPreSpawning)
        {
            // Interrupt pre-spawning immediately
            stopPreSpawning = true;
            if (showPreSpawnProgress)
                Debug.Log("[RecursiveSpace] Interrupting pre-spawn, will continue with normal spawning");
        }
        else
        {
            FindOriginalSyncedTransforms();
            StartCoroutine(SpawnSurroundingCopies());
            if (showPreSpawnProgress)
                Debug.Log("[RecursiveSpace] Using normal spawn behavior (not pre-spawned)");
        }

        // Runs after the spawn coroutine has already cloned the template, so the template captures
        // ObjectToCopy's earlier active state.
        ObjectToCopy.SetActive(true);
        onActivate?.Invoke();
    }

    /// <summary>
    /// Stops any pre-spawn, hides and destroys the copies over several frames, and fires
    /// onDeActivate. ObjectToCopy itself stays active.
    /// </summary>
    public void Deactivate()
    {
        if (!_active) { return; }
        _active = false;
        activateAfterPreSpawn = false;

        // Always interrupt pre-spawning if using spaces
        stopPreSpawning = true;

        // Clear objects asynchronously to avoid single-frame lag
        StartCoroutine(ClearSpawnedCopiesAsync());

        isPreSpawned = false;

        if (showPreSpawnProgress)
            Debug.Log($"[RecursiveSpace] Deactivated and cleared all objects for {gameObject.name}");
        onDeActivate?.Invoke();
    }

    /// <summary>
    /// Destroys the copies right away and remembers whether the space was active.
    /// </summary>
    private void OnDisable()
    {
        ClearSpawnedCopies();
        isPreSpawned = false;
        if (_active)
        {
            // Clearing _active lets the Activate guard pass again when OnEnable calls it.
            _active = false;
            reactivateOnEnable = true;
        }
    }

    private void OnEnable()
    {
        if (reactivateOnEnable)
        {
            reactivateOnEnable = false;
            Activate();
        }
    }
    //this has to be perfomed async cause a massive lag spike irregardles of batching
    private IEnumerator ClearSpawnedCopiesAsync()
    {
        if (spawnedCopies.Count == 0)
            yield break;

        // First disable all objects to remove them from rendering
        foreach (var (copy, _) in spawnedCopies)
        {
            if (copy != null)
                copy.SetActive(false);
        }

        yield return null; // Process one frame of deactivation

        // Then destroy them in small batches
        int processed = 0;
        // The list of objects to destroy is built once here.
        List<GameObject> copiesToDestroy = new List<GameObject>(spawnedCopies.Count);

        // Prepare the destruction list first
        foreach (var (copy, _) in spawnedCopies)
        {
            if (copy != null)
                copiesToDestroy.Add(copy);
        }

        // Process in smaller batches
        const int destroyPerFrame = 10; // Adjust based on object complexity
        for (int i = 0; i < copiesToDestroy.Count; i += destroyPerFrame)
        {
            int endIndex = Mathf.Min(i + destroyPerFrame, copiesToDestroy.Count);

            // Destroy a small batch
            for (int j = i; j < endIndex; j++)
            {
                if (copiesToDestroy[j] != null)
                {
                    Destroy(copiesToDestroy[j]);
                    processed++;
                }
            }

            // Show progress for large batches
            if (showPreSpawnProgress && processed % 50 == 0)
                Debug.Log($"[RecursiveSpace] Destroyed {processed}/{copiesToDestroy.Count} objects");

            yield return null; // Spread across multiple frames
        }

        // Final cleanup
        spawnedCopies.RemoveAll(c => c.gameObject == null);

        // Originals stay registered with their remaining copy lists, so later copies can be added
        // under the same keys.
        foreach (var copies in syncedTransformsMap.Keys)
        {
            syncedTransformsMap[copies].RemoveAll(c => c == null);
        }

        if (showPreSpawnProgress)
            Debug.Log($"[RecursiveSpace] Completed clearing {processed} objects");
    }

    #region Debug data
    /// <summary>
    /// Draws the outermost shell first and the center cell last, using cubesize rather than the
    /// animated spacing.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (disableDebugVisuals)
        {
            return;
        }

        // Draw all recursion levels
        for (int level = recursionAmount; level >= 1; level--)
        {
            // Use different colors for each recursion level
            switch (level)
            {
                case 1:
                    Gizmos.color = new Color(0f, 0f, 1f, 0.8f);
                    break; // Blue for level 1
                case 2:
                    Gizmos.color = new Color(0f, 1f, 0f, 0.6f);
                    break; // Green for level 2 (more transparent)
                case 3:
                    Gizmos.color = new Color(1f, 1f, 0f, 0.4f);
                    break; // Yellow for level 3 (more transparent)
                case 4:
                    Gizmos.color = new Color(1f, 0.5f, 0f, 0.2f);
                    break; // Orange for level 4 (more transparent)
            }

            // In play mode, only show current level and below
            if (Application.isPlaying && level > recursionAmount)
                break;

            DrawRecursionLevelGizmos(level);
        }
        // Original cube
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + offset, Vector3.one * cubesize);
    }

    /// <summary>
    /// Uses the same shell and sphere-trimming rules as GetValidPositionsForLevel but ignores
    /// occupied cells. The gizmos therefore show the full layout even before anything has spawned.
    /// </summary>
    private void DrawRecursionLevelGizmos(int level)
    {
        // Draw cubes that make up the outer shell of this recursion level
        for (int x = -level; x <= level; x++)
        {
            for (int y = -level; y <= level; y++)
            {
                for (int z = -level; z <= level; z++)
                {
                    // Only process positions on the outer layer of this recursion level
                    if (Mathf.Abs(x) == level || Mathf.Abs(y) == level || Mathf.Abs(z) == level)
                    {
                        // Skip the original cube position
                        if (x == 0 && y == 0 && z == 0)
                            continue;

                        if (stripoutsides)
                        {
                            if (level > 1)
                            {
                                float maxDistanceFromCenter = (level * sphereFactor);
                                Vector3 posDir = new Vector3(x, y, z);
                                if (posDir.magnitude > maxDistanceFromCenter)
                                {
                                    continue; // if the position is outside the wanted space, skip it
                                }
                            }
                        }

                        Vector3 cubeOffset = new Vector3(x, y, z) * cubesize;
                        Gizmos.DrawWireCube(transform.position + offset + cubeOffset, Vector3.one * cubesize);
                    }
                }
            }
        }
    }
    #endregion

}
