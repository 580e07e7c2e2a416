/*
 * Moves insect objects away from nearby spot and point lights and back to their start positions,
 * and tells spotlight receivers when they enter or leave light. Each light's cast hits (from
 * ExtraCast.SpotlightCast) are cached and only recomputed when the light's position, rotation,
 * range, angle or type changes. Update runs every updateFrequency frames: it refreshes the hit
 * cache, moves each insect, then updates each receiver, with all three reading validLights and
 * lightHitCache. Start must run first to build the insect, receiver and light arrays.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using Random = UnityEngine.Random;

public class InsectLightController : MonoBehaviour
{
    [Header("Light Settings")]
    public List<Light> insectSpotLights;
    public List<Light> insectPointLights;
    /// <summary>
    /// Margin added to a hit's size to get the distance at which an insect starts being pushed.
    /// </summary>
    public float extraDist = 1.2f;
    /// <summary>
    /// Extra band beyond the push distance where an insect neither moves away nor returns home.
    /// </summary>
    public float bufferDist = 0.3f;
    public float moveSpeed = 2f;
    /// <summary>
    /// Ray count passed to ExtraCast.SpotlightCast when hits are recomputed.
    /// </summary>
    public int rayNum = 10;

    [Header("Spotlight Receivers")]
    public List<GameObject> spotlightReceivers = new List<GameObject>();

    [Header("Performance")]
    [Range(1, 10)] public int updateFrequency = 1;

    public List<GameObject> insectObjects = new List<GameObject>();

    // Cached data
    private InsectData[] insects;
    private SpotlightReceiverData[] receivers;

    // Reusable collections (avoid allocation)
    private readonly List<SphereCastHit> tempHits = new List<SphereCastHit>(64);
    private List<Light> validLights;

    // Light hit cache - only update when light moves
    private readonly Dictionary<Light, List<SphereCastHit>> lightHitCache =
        new Dictionary<Light, List<SphereCastHit>>();

    // Cache light transforms to detect changes
    private readonly Dictionary<Light, LightTransformData> lightTransforms =
        new Dictionary<Light, LightTransformData>();

    /// <summary>
    /// Snapshot of the light properties that affect its cast, compared each processed frame to
    /// decide whether a recast is needed.
    /// </summary>
    private struct LightTransformData
    {
        public Vector3 position;
        public Quaternion rotation;
        public float range;
        public float spotAngle;
        public LightType type;

        public LightTransformData(Light light)
        {
            position = light.transform.position;
            rotation = light.transform.rotation;
            range = light.range;
            spotAngle = light.spotAngle;
            type = light.type;
        }

        /// <summary>
        /// Unity's Vector3 and Quaternion equality operators tolerate tiny differences, so
        /// sub-epsilon jitter does not count as a change; range and angle use Mathf.Approximately
        /// for the same reason.
        /// </summary>
        public bool HasChanged(Light light)
        {
            return position != light.transform.position ||
                   rotation != light.transform.rotation ||
                   !Mathf.Approximately(range, light.range) ||
                   !Mathf.Approximately(spotAngle, light.spotAngle) ||
                   type != light.type;
        }
    }

    private int frameCounter;
    private float deltaTime;

    // Cache camera transform to avoid Camera.main calls
    private Transform cameraTransform;

    private float lightExposure;
    private float setLightExposure;

    private void Start()
    {
        InitializeInsects();
        InitializeReceivers();
        CacheValidLights();

        // Cache camera reference
        if (Camera.main != null)
            cameraTransform = Camera.main.transform;
    }

    /// <summary>
    /// Null entries are skipped, leaving a default slot at that index; Update skips any slot whose
    /// insectObject is null.
    /// </summary>
    private void InitializeInsects()
    {
        insects = new InsectData[insectObjects.Count];
        for (var i = 0; i < insectObjects.Count; i++)
        {
            if (insectObjects[i] == null) continue;
            insects[i] = new InsectData(
                insectObjects[i],
                insectObjects[i].transform.position,
                insectObjects[i].GetComponentInChildren<StudioEventEmitter>());
        }
    }

    /// <summary>
    /// A light is kept only if its type matches its list, so a point light placed in
    /// insectSpotLights is ignored.
    /// </summary>
    private void CacheValidLights()
    {
        validLights = new List<Light>(10);

        if (insectSpotLights != null)
            foreach (var l in insectSpotLights)
                if (l != null && l.type == LightType.Spot)
                {
                    validLights.Add(l);
                    // Initialize transform cache
                    lightTransforms[l] = new LightTransformData(l);
                }

        if (insectPointLights != null)
            foreach (var l in insectPointLights)
                if (l != null && l.type == LightType.Point)
                {
                    validLights.Add(l);
                    // Initialize transform cache
                    lightTransforms[l] = new LightTransformData(l);
                }
    }

    /// <summary>
    /// Objects lacking an ISpotlightReciever component are dropped, so receiver indices need not
    /// match spotlightReceivers.
    /// </summary>
    private void InitializeReceivers()
    {
        var receiverList = new List<SpotlightReceiverData>();

        foreach (var receiverObject in spotlightReceivers)
        {
            if (receiverObject == null) continue;

            var receiver = receiverObject.GetComponent<ISpotlightReciever>();
            if (receiver != null) receiverList.Add(new SpotlightReceiverData(receiverObject, receiver));
        }

        receivers = receiverList.ToArray();
    }

    private void Update()
    {
        if (validLights == null || validLights.Count == 0)
            return;

        frameCounter++;
        // With updateFrequency 3, only frames 3, 6, 9 and so on do any work.
        if (frameCounter % updateFrequency != 0)
            return;

        // Scales the step so speed per second is unchanged when frames are skipped: at 60 fps and
        // updateFrequency 3, 0.0167 × 3 gives about 0.05 s.
        deltaTime = Time.deltaTime * updateFrequency;

        // Process light cache (only if lights moved)
        UpdateLightCacheSelective();

        // Process insects (using cached data)
        if (insects != null && insects.Length > 0)
            for (var i = 0; i < insects.Length; i++)
            {
                if (insects[i].insectObject == null) continue;
                UpdateInsect(ref insects[i]);
            }

        // Process receivers
        if (receivers != null && receivers.Length > 0)
            for (var i = 0; i < receivers.Length; i++)
            {
                if (receivers[i].receiverObject == null) continue;
                UpdateLightReceiver(ref receivers[i]);
            }
    }

    /// <summary>
    /// Recasts a light only when its snapshot differs, then stores a fresh snapshot so the same
    /// change is not handled twice.
    /// </summary>
    private void UpdateLightCacheSelective()
    {
        foreach (var light in validLights)
        {
            // Check if light has changed
            bool needsUpdate = false;

            if (lightTransforms.TryGetValue(light, out var cachedData))
            {
                if (cachedData.HasChanged(light))
                {
                    needsUpdate = true;
                    // Update cached transform
                    lightTransforms[light] = new LightTransformData(light);
                }
            }
            else
            {
                // New light, needs update
                needsUpdate = true;
                lightTransforms[light] = new LightTransformData(light);
            }

            if (needsUpdate)
                UpdateLightHits(light);

            // Ensure light is in cache even if no hits
            if (!lightHitCache.ContainsKey(light))
                UpdateLightHits(light);
        }
    }

    /// <summary>
    /// An empty or null result removes the light from the cache, and every reader treats a missing
    /// entry as "no light".
    /// </summary>
    private void UpdateLightHits(Light light)
    {
        var hits = ExtraCast.SpotlightCast(light, rayNum);

        if (hits != null && hits.Count > 0)
            lightHitCache[light] = hits;
        else
            lightHitCache.Remove(light);
    }

    /// <summary>
    /// Sums a push away from every light hit the insect is too close to, then picks one of three
    /// outcomes: step away, walk home, or hold still.
    /// </summary>
    private void UpdateInsect(ref InsectData insect)
    {
        var combinedDirection = Vector3.zero;
        var isInDangerZone = false;
        var moveBack = true;
        float shortestDist = float.MaxValue;
        var currentSafeDist = extraDist;

        var insectPos = insect.transform.position;

        // Process all cached light hits
        foreach (var light in validLights)
        {
            // Disabled lights keep their cached hits but are skipped; activeSelf ignores parents,
            // so a light under an inactive parent still counts.
            if (!lightHitCache.TryGetValue(light, out var lightHits) ||
                lightHits.Count == 0 ||
                !light.enabled ||
                !light.gameObject.activeSelf)
                continue;

            switch (light.type)
            {
                case LightType.Spot:
                    ProcessSpotlight(light, lightHits, insect, insectPos,
                        ref combinedDirection, ref isInDangerZone, ref moveBack,
                        ref shortestDist, ref currentSafeDist);
                    break;
                case LightType.Point:
                    ProcessPointlight(light, lightHits, insect, insectPos,
                        ref combinedDirection, ref isInDangerZone, ref moveBack,
                        ref shortestDist, ref currentSafeDist);
                    break;
            }
        }

        // Apply movement
        var finalPos = insectPos;

        if (isInDangerZone)
        {
            var mag = combinedDirection.magnitude;
            if (mag > 0.001f)
            {
                combinedDirection /= mag; // Normalize
                // The step follows the insect's own downward axis at moveSpeed, taken only when
                // the summed push is non-zero.
                finalPos = insectPos + -insect.transform.up * moveSpeed * deltaTime;
            }
        }
        else if (moveBack)
        {
            // Only reached when no hit had the insect inside its faded distance; MoveTowards stops
            // exactly at startPos.
            finalPos = Vector3.MoveTowards(insectPos, insect.startPos, moveSpeed * deltaTime);
        }

        // Optimized distance check (compare squared distances)
        lightExposure = InDistance(insectPos, insect.startPos, .5f) ? 0 : 1;

        if (insect.emitter.EventInstance.isValid())
            insect.emitter.EventInstance.setParameterByName("LightExposure", lightExposure);

        insect.transform.position = finalPos;
    }

    /// <summary>
    /// Compares squared values to avoid a square root; a range of 0.5 becomes 0.25.
    /// </summary>
    public static bool InDistance(Vector3 a, Vector3 b, float maxRange)
    {
        // Square the distance
        var dx = a.x - b.x;
        var dy = a.y - b.y;
        var dz = a.z - b.z;
        var squaredDist = dx * dx + dy * dy + dz * dz;

        // Square the max range
        var maxRangeSq = maxRange * maxRange;

        return squaredDist <= maxRangeSq;
    }

    /// <summary>
    /// Picks the single hit closest to the insect, so several hits from one spotlight never stack
    /// their pushes.
    /// </summary>
    private void ProcessSpotlight(
        Light spotlight,
        List<SphereCastHit> hits,
        InsectData insect,
        Vector3 insectPos,
        ref Vector3 combinedDirection,
        ref bool isInDangerZone,
        ref bool moveBack,
        ref float shortestDist,
        ref float currentSafeDist)
    {
        // With 10 hits, the middle index is 5 and the end index is 9.
        var middleIdx = hits.Count >> 1;
        var middle = hits[middleIdx];
        var endIndex = hits[hits.Count - 1];

        if (!IsLightRelevant(insect, spotlight.gameObject, middle, endIndex))
            return;

        // Find closest hit to insect
        var closestHit = hits[0];
        var closestDist = (hits[0].position - insectPos).sqrMagnitude;

        for (var i = 1; i < hits.Count; i++)
        {
            var distSq = (hits[i].position - insectPos).sqrMagnitude;
            if (distSq < closestDist)
            {
                closestHit = hits[i];
                closestDist = distSq;
            }
        }

        ProcessLightHit(closestHit, insectPos, ref combinedDirection,
            ref isInDangerZone, ref moveBack, ref shortestDist, ref currentSafeDist);
    }

    /// <summary>
    /// Only the first hit is used; the radius test equals ProcessLightHit's faded distance, so that
    /// call runs only when it can affect the insect.
    /// </summary>
    private void ProcessPointlight(
        Light pointlight,
        List<SphereCastHit> hits,
        InsectData insect,
        Vector3 insectPos,
        ref Vector3 combinedDirection,
        ref bool isInDangerZone,
        ref bool moveBack,
        ref float shortestDist,
        ref float currentSafeDist)
    {
        var pointHit = hits[0];

        // Quick range check
        var actualDist = Vector3.Distance(insectPos, pointHit.position);
        var lightRadius = pointHit.size + extraDist + bufferDist;

        if (actualDist <= lightRadius)
            ProcessLightHit(pointHit, insectPos, ref combinedDirection,
                ref isInDangerZone, ref moveBack, ref shortestDist, ref currentSafeDist);
    }

    /// <summary>
    /// With size 1, extraDist 1.2 and bufferDist 0.3, the push distance is 2.2 and the faded
    /// distance is 2.5. An insect at 1.0 is pushed with weight 1 − 1/2.5 = 0.6. One at 2.3 is not
    /// pushed but stays put, and one at 2.6 is unaffected.
    /// </summary>
    private void ProcessLightHit(
        SphereCastHit lightHit,
        Vector3 insectPos,
        ref Vector3 combinedDirection,
        ref bool isInDangerZone,
        ref bool moveBack,
        ref float shortestDist,
        ref float currentSafeDist)
    {
        var actualDist = Vector3.Distance(insectPos, lightHit.position);
        var safeDist = lightHit.size + extraDist;
        var safeDistFaded = safeDist + bufferDist;

        // Danger zone - within light radius
        if (actualDist < safeDist)
        {
            isInDangerZone = true;
            var direction = insectPos - lightHit.position;
            var mag = direction.magnitude;
            if (mag > 0.001f)
            {
                direction /= mag; // Normalize
                // Dividing by the faded distance keeps the weight above zero across the whole push
                // zone: at 2.2 of 2.5 it is still 0.12.
                var weight = Mathf.Clamp01(1f - actualDist / safeDistFaded);
                combinedDirection += direction * weight;
            }
        }

        // Don't return if in faded zone
        if (actualDist < safeDistFaded)
            moveBack = false;

        // Track closest
        if (actualDist < shortestDist)
        {
            shortestDist = actualDist;
            currentSafeDist = safeDist;
        }
    }

    /// <summary>
    /// A receiver is lit when it lies within a hit's size, without the insect margins; spot lights
    /// test every hit and point lights only the first.
    /// </summary>
    private void UpdateLightReceiver(ref SpotlightReceiverData receiverData)
    {
        var isLit = false;
        var receiverPos = receiverData.transform.position;

        // Check all lights
        foreach (var light in validLights)
        {
            if (!lightHitCache.TryGetValue(light, out var hits) || hits.Count == 0 ||
                !light.enabled ||
                !light.gameObject.activeSelf)
                continue;

            switch (light.type)
            {
                case LightType.Spot:
                    // Check all hits
                    foreach (var hit in hits)
                        if (Vector3.Distance(hit.position, receiverPos) <= hit.size)
                        {
                            isLit = true;
                            // Leaves only the hit loop; the check after the switch stops the light
                            // loop.
                            break;
                        }

                    break;
                case LightType.Point:
                    var pointHit = hits[0];
                    if (Vector3.Distance(pointHit.position, receiverPos) <= pointHit.size) isLit = true;
                    break;
            }

            if (isLit) break;
        }

        // Invoke events
        if (receiverData.wasInLight != isLit)
        {
            if (isLit)
                receiverData.receiver.OnLightEnter();
            else
                receiverData.receiver.OnLightExit();

            receiverData.wasInLight = isLit;
        }
    }

    /// <summary>
    /// Uses the middle-to-end hit distance as a radius and accepts the light if the insect's start
    /// or current position is inside that radius of the light, middle hit or end hit.
    /// </summary>
    private bool IsLightRelevant(
        InsectData insect,
        GameObject lightObject,
        SphereCastHit middle,
        SphereCastHit end)
    {
        var halfRangeSq = (middle.position - end.position).sqrMagnitude;

        var insectPos = insect.transform.position;
        var lightPos = lightObject.transform.position;

        // Check if anything is near the light (use squared distances)
        return (insect.startPos - lightPos).sqrMagnitude < halfRangeSq ||
               (insectPos - lightPos).sqrMagnitude < halfRangeSq ||
               (insect.startPos - middle.position).sqrMagnitude < halfRangeSq ||
               (insectPos - middle.position).sqrMagnitude < halfRangeSq ||
               (insect.startPos - end.position).sqrMagnitude < halfRangeSq ||
               (insectPos - end.position).sqrMagnitude < halfRangeSq;
    }

    // Debug methods
    public void RefreshLights()
    {
        CacheValidLights();
        lightHitCache.Clear();
        // Clearing both caches after re-caching makes the next processed frame treat every light
        // as new and recast it.
        lightTransforms.Clear();
    }

    /// <summary>
    /// Stores a fresh snapshot after the recast so the next Update does not recast the same light
    /// again.
    /// </summary>
    public void ForceUpdateLight(Light light)
    {
        if (validLights.Contains(light))
        {
            UpdateLightHits(light);
            lightTransforms[light] = new LightTransformData(light);
        }
    }

    /// <summary>
    /// New receiver entries are built, so each receiver's stored lit state is lost and the next
    /// update may fire enter again.
    /// </summary>
    public void RefreshLightRecievers()
    {
        InitializeReceivers();
    }

    public string GetCacheDebugInfo()
    {
        // The first count covers only lights whose last cast returned hits.
        return
            $"Cached Lights: {lightHitCache.Count}/{validLights?.Count ?? 0}, Receivers: {receivers?.Length ?? 0}";
    }
}
