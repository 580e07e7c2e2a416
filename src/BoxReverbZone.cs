using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Approximates a box-shaped reverb with the spherical AudioReverbZone. Each frame it sets min/max
/// distance to the distance to the inner and outer box faces along the listener's direction. Box
/// checks use world axes and ignore rotation.
/// </summary>
[RequireComponent(typeof(AudioReverbZone))]
public class BoxReverbZone : MonoBehaviour
{
    [BoxGroup("Bounds Settings")] [Tooltip("Inner box size where reverb is at full effect.")][SerializeField]
    private Vector3 boxMinRange = new Vector3(1, 1, 1);

    [BoxGroup("Bounds Settings")] [Tooltip("How far beyond min range the reverb can be heard.")] [SerializeField] [MinValue(0)]
    private float boxMaxOffset = .5f;

    /// <summary>
    /// Same values Update computes inline. Only the gizmos use these.
    /// </summary>
    private Vector3 ScaledBoxMin => Vector3.Scale(boxMinRange, transform.lossyScale);
    private float ScaledBoxMaxOffset => boxMaxOffset * GetMaxScale();
    private Vector3 ScaledBoxMax => ScaledBoxMin + Vector3.one * ScaledBoxMaxOffset;

    private AudioReverbZone reverbZone;
    private Transform playerCamera;

    void Awake()
    {
        reverbZone = GetComponent<AudioReverbZone>();
        playerCamera = Camera.main.transform;

        // Zero range means no reverb until the listener first comes near.
        reverbZone.minDistance = 0f;
        reverbZone.maxDistance = 0f;
    }

    void Update()
    {
        Vector3 worldScale = transform.lossyScale;

        // Precompute scaled values for the entire frame
        Vector3 scaledMin = Vector3.Scale(boxMinRange, worldScale);
        // The largest axis scales the offset on every axis. boxMinRange (1,1,1), scale (2,1,1) and
        // offset 0.5 give min (2,1,1), offset 1 and max (3,2,2).
        float maxScale = Mathf.Max(worldScale.x, worldScale.y, worldScale.z);
        float scaledMaxOffset = boxMaxOffset * maxScale;
        Vector3 scaledMax = scaledMin + Vector3.one * scaledMaxOffset;

        Vector3 zonePos = transform.position;
        Vector3 listenerPos = playerCamera.position;

        // Check if we're even close to the reverb zone's bounding area
        float roughCheckRadius = (scaledMax / 2).magnitude;
        // Radius is half the outer box's diagonal: (3,2,2) gives ≈ 2.06. Beyond it, the zone keeps
        // its last distances rather than resetting.
        float listenerDist = Vector3.Distance(zonePos, listenerPos);

        if (listenerDist > roughCheckRadius)
        {
            // Listener is definitely outside, just stop here
            return;
        }

        // Not inside? Let’s simulate reverb dropping off by calculating distance to nearest volume edge

        UpdateReverbBounds(zonePos, listenerPos, scaledMin, scaledMax);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, ScaledBoxMin);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, ScaledBoxMax);
    }

    private float GetMaxScale()
    {
        return Mathf.Max(transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z);
    }

    private bool IsInsideBox(Vector3 position, Vector3 center, Vector3 bounds)
    {
        Vector3 localClamped = position - center;

        return Mathf.Abs(localClamped.x) <= bounds.x / 2 &&
               Mathf.Abs(localClamped.y) <= bounds.y / 2 &&
               Mathf.Abs(localClamped.z) <= bounds.z / 2;
    }

    private void UpdateReverbBounds(Vector3 center, Vector3 listenerPos, Vector3 scaledBoxMin, Vector3 scaledBoxMax)
    {
        // Get the direction from the center to the listener
        Vector3 toListener = listenerPos - center;
        // A listener exactly at the centre gives a zero vector. Every axis is then skipped and
        // both distances become float.MaxValue.
        Vector3 dir = toListener.normalized;

        // Calculate intersection distances from the line to each box face
        float minDist = CalculateBoundaryDistance(dir, scaledBoxMin / 2);
        float maxDist = CalculateBoundaryDistance(dir, scaledBoxMax / 2);

        // Set reverb distances based on the range between the two boundaries
        reverbZone.minDistance = minDist;
        reverbZone.maxDistance = maxDist;
    }

    private float CalculateBoundaryDistance(Vector3 direction, Vector3 extents)
    {
        // Find the closest point on the box for the given direction
        float t = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            // Skipped because the ray runs nearly parallel to that axis's faces.
            if (Mathf.Abs(direction[i]) < 0.001f) continue;

            // extents/|dir| is the distance along the ray to that face's plane, and the nearest
            // one wins. dir (0.6,0.8,0) with extents (1.5,1,1) gives 2.5 and 1.25, so 1.25.
            float candidate = extents[i] * Mathf.Sign(direction[i]) / direction[i];  // Scaling distance
            if (candidate > 0 && candidate < t)
            {
                t = candidate;  // Closest point so far
            }
        }

        return t;
    }
}
