/*
 * Lays out a chain of segment objects evenly between StartPoint and EndPoint, and while updating
 * slides EndPoint along a line and spins the segments according to how far the tracked point has
 * moved between playerPointA and playerPointB. Start caches the player camera and can spawn at
 * once; StartUpdating spawns lazily and turns on per-frame work; StopUpdating turns it off and
 * destroys the segments. Each frame UpdateEndPoint must run before UpdateSegments, because the
 * segments read the EndPoint position and finishedT it writes that frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CaveEntranceController : MonoBehaviour
{
    [SerializeField] private Transform StartPoint;

    [SerializeField] private Transform EndPoint;

    [SerializeField] private GameObject segment;

    [SerializeField]
    private bool autoSpawn;

    [SerializeField] private int segments = 10; //this is defaulted to 10 but can be changed in editor to be more;

    private List<GameObject> segmentsList = new List<GameObject>();

    private List<float> initialXRotations = new List<float>();

    private Transform player;

    [SerializeField] private Transform playerPointA;
    [SerializeField] private Transform playerPointB;

    [SerializeField] private Transform endTransformA;
    [SerializeField] private Transform endTransformB;

    [SerializeField] AnimationCurve interpolationCurve;

    /// <summary>
    /// When set, this replaces the player camera as the point whose progress drives the end point.
    /// </summary>
    Transform overrideTranform;

    Transform effectPoint
    {
        get
        {
            if (overrideTranform != null)
            {
                return overrideTranform;
            }

            return player;
        }
    }

    /// <summary>
    /// Curve output for the current frame, written by UpdateEndPoint and read by UpdateSegments as
    /// the spin factor.
    /// </summary>
    float finishedT;

    private void Start()
    {
        player = PlayerData.instace.playerCameraTransform;

        if (autoSpawn)
        {
            SpawnSegments();
        }
    }

    private void Update()
    {
        if (updating)
        {
            UpdateEndPoint();
            UpdateSegments();
        }
    }

    bool updating = false;
    public void StartUpdating()
    {
        if (!segmentsSpawned)
        {
            SpawnSegments();
        }

        updating = true;
    }

    public void StartUpdatingOverride(Transform newOverrideTranform)
    {
        overrideTranform = newOverrideTranform;
        StartUpdating();
    }

    /// <summary>
    /// Does not stop updating; tracking falls back to the player camera on the next frame.
    /// </summary>
    public void ResetOverride()
    {
        overrideTranform = null;
    }

    /// <summary>
    /// A later StartUpdating respawns the chain, so every segment gets a new random starting
    /// rotation.
    /// </summary>
    public void StopUpdating()
    {
        updating = false;

        if (segmentsSpawned)
        {
            DeleteSegments();
        }
    }

    private void UpdateEndPoint() //moves our finish point to the correct spot on the platforms
    {
        Vector3 AB = playerPointB.position - playerPointA.position;

        //a dot(ap, ab)/mag squared = point (inverse lerp for point along line)
        float playerT = Mathf.Clamp01(Vector3.Dot(effectPoint.position - playerPointA.position, AB) / AB.sqrMagnitude);

        finishedT = interpolationCurve.Evaluate(playerT);

        // Vector3.Lerp clamps its factor, so curve values outside 0..1 pin EndPoint to
        // endTransformA or endTransformB.
        EndPoint.position = Vector3.Lerp(endTransformA.position, endTransformB.position, finishedT);
    }

    bool segmentsSpawned = false;
    private void SpawnSegments()
    {
        if (segmentsSpawned)
        {
            return;
        }

        for (int i = 0; i < segments; i++)
        {
            // With 10 segments, i = 3 gives 3/9 ≈ 0.333; the first segment sits on StartPoint and
            // the last on EndPoint.
            float lerpFactor = i / (float)(segments - 1); //calculate where on the line we should lerp

            Vector3 lerpPosition = Vector3.Lerp(StartPoint.position, EndPoint.position, lerpFactor); //find correct spot
            float randXRotation = UnityEngine.Random.Range(0f, 360f);
            Quaternion rotation = Quaternion.Euler(randXRotation, StartPoint.eulerAngles.y, StartPoint.eulerAngles.z);

            GameObject spawnedSegment = Instantiate(segment, lerpPosition, rotation);
            // Kept index-aligned with segmentsList so UpdateSegments can add each segment's own
            // random offset.
            initialXRotations.Add(randXRotation);

            segmentsList.Add(spawnedSegment);
        }

        segmentsSpawned = true;
    }

    private void DeleteSegments()
    {
        // Relies on segmentsList holding exactly `segments` entries, which holds only while
        // `segments` is unchanged since spawning.
        for (int i = 0; i < segments; i++)
        {
            Destroy(segmentsList[i]);
        }

        segmentsList.Clear();
        initialXRotations.Clear();

        segmentsSpawned = false;
    }

    private void UpdateSegments()
    {
        for (int i = 0; i < segments; i++)
        {
            float lerpFactor = i / (float)(segments - 1); //calculate where on the line we should lerp

            Vector3 lerpPosition = Vector3.Lerp(StartPoint.position, EndPoint.position, lerpFactor); //find correct spot

            segmentsList[i].transform.position = lerpPosition;

            // Maps finishedT 0 to -360 and 1 to 0, so across the full path each segment turns
            // once; finishedT 0.5 gives -180.
            float interpolatedXRotation = Mathf.Lerp(-360f, 0f, finishedT);
            // Overwrites the spawn rotation's Y and Z with 0 and -90 every frame, keeping only the
            // X spin.
            segmentsList[i].transform.localEulerAngles = new Vector3(initialXRotations[i] + interpolatedXRotation, 0f, -90f);
        }
    }
}
