/*
 * Moves a ring of spawned objects around a spline in discrete steps. Awake caches 256 spline
 * samples, works out the step size and instantiates one object per slot from a repeating
 * true/false pattern. Update advances a shared progress value at a constant rate, clamps it
 * exactly onto each step boundary, holds there for pauseDuration, then picks the next boundary.
 * Each object is placed at that progress minus its slot offset, wrapped into 0–1, shaped by
 * movementCurve and looked up in the cached samples. onPause fires as a hold begins and onMove as
 * it ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using System.Collections.Generic;
[RequireComponent(typeof(Collider))]
public class StepwiseSplineMover : MonoBehaviour
{
    [Header("Spline Settings")]
    [SerializeField] private SplineContainer splineContainer;
    /// <summary>
    /// Used as the step size only when strictly between 0 and 1; otherwise Awake overwrites it with
    /// the step size derived from segmentCount.
    /// </summary>
    [SerializeField, Min(0.01f)] private float spawnDistance;

    [SerializeField] private int segmentCount = 5;
    [SerializeField] private float stepSpeed = 0.2f;
    [SerializeField] private float pauseDuration = 1f;
    [SerializeField] private float verticalOffset = 0.5f;
    [SerializeField] private AnimationCurve movementCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Prefabs & Pattern")]
    [SerializeField, NaughtyAttributes.Required] private GameObject pigPrefab;
    [Tooltip("Prefab for empty hook; if null, pigPrefab will always be used")]
    [SerializeField] private GameObject hookPrefab;
    [Tooltip("Spawn pattern: true = pig, false = hook")]
    [SerializeField] private bool[] spawnPattern = new bool[] { true, false, true, true, false };

    [Header("Events")]
    public UnityEvent onMove;
    public UnityEvent onPause;

    /// <summary>
    /// Fraction of the whole spline covered per step; slot i trails slot 0 by i times this amount.
    /// </summary>
    private float stepSize;
    /// <summary>
    /// Grows without bound: the integer part counts completed laps and the fractional part is the
    /// position on the spline.
    /// </summary>
    private float rawProgress;
    private List<GameObject> movers = new List<GameObject>();
    private int nextStopIndex;
    /// <summary>
    /// Absolute progress value, in the same units as rawProgress, at which the next hold begins.
    /// </summary>
    private float nextStopRaw;
    private bool isPaused;
    private float pauseTimer;

    /// <summary>
    /// Sample count for the position cache; EvaluateSplineFast interpolates between neighbouring
    /// samples.
    /// </summary>
    private const int splineResolution = 256;
    private Vector3[] splineSamples = new Vector3[splineResolution];

    private void Awake()
    {

        if (pigPrefab == null)
        {
            Debug.LogError("Pig prefab is required.");
            enabled = false;
            return;
        }
        // Precompute spline samples
        for (int i = 0; i < splineResolution; i++)
        {
            // Spreads t evenly from 0 to 1 inclusive, so sample 0 is the spline start and sample
            // 255 its end.
            float t = i / (splineResolution - 1f);
            splineSamples[i] = SplineUtility.EvaluatePosition(splineContainer.Spline, t);
        }
        if (spawnDistance > 0 && spawnDistance < 1f)
        {
            stepSize = spawnDistance;
            // Example: spawnDistance 0.3 gives stepSize 0.3 and segmentCount RoundToInt(3.33) = 3.
            segmentCount = Mathf.Max(1, Mathf.RoundToInt(1f / spawnDistance));
        }
        else
        {
            // Example: segmentCount 5 gives stepSize 0.2, and spawnDistance is then set to match.
            stepSize = 1f / segmentCount;
            spawnDistance = stepSize;
        }
        rawProgress = 0f;
        nextStopIndex = 0;
        // The first hold comes one step ahead of the start.
        nextStopRaw = stepSize;
        isPaused = false;
        pauseTimer = 0f;

        if (spawnPattern == null || spawnPattern.Length == 0)
        {
            Debug.LogWarning("Spawn pattern is empty or null. Using default pattern of all true.");
            spawnPattern = new bool[] { true };
        }

        // Pre-filled with nulls so slots can be assigned by index; slots that stay null are
        // skipped in Update.
        movers = new List<GameObject>(new GameObject[segmentCount]);
        for (int i = 0; i < segmentCount; i++)
        {
            // The pattern repeats by modulo: with 5 entries and 7 slots, slots 5 and 6 reuse
            // entries 0 and 1.
            if (spawnPattern[i % spawnPattern.Length])
            {
                var p = Instantiate(pigPrefab, transform);
                movers[i] = p;
            }
            else if (hookPrefab != null)
            {
                var h = Instantiate(hookPrefab, transform);
                movers[i] = h;
            }
            else
            {
                movers[i] = null;
            }
        }
    }

    private void Update()
    {
        float dt = Time.deltaTime;

        // Handle pause
        if (isPaused)
        {
            pauseTimer += dt;
            // Keeps returning until the hold has lasted pauseDuration, so nothing moves during a
            // hold.
            if (pauseTimer < pauseDuration) return;
            isPaused = false; pauseTimer = 0f;
            onMove?.Invoke_Safe();
            // Wraps the stop index so the boundaries repeat every lap.
            nextStopIndex = (nextStopIndex + 1) % segmentCount;
            float curMod = Mathf.Repeat(rawProgress, 1f);
            float intPart = rawProgress - curMod;
            // The boundary is the current lap base plus one step past the new index. With stepSize
            // 0.2, after holding at 0.8 the index goes 3 to 4 and the target is 0 + 5 × 0.2 = 1.0;
            // after holding at 1.0 the index wraps to 0 and the target is 1 + 0.2 = 1.2.
            nextStopRaw = intPart + (nextStopIndex + 1) * stepSize;
            // If the computed boundary is not ahead of the current progress, it is pushed one lap
            // further so movement never reverses.
            if (nextStopRaw <= rawProgress) nextStopRaw += 1f;
        }

        // Advance
        rawProgress += stepSpeed * dt;
        // On the frame a hold ends, isPaused is already false, so movement resumes in that same
        // frame.
        if (!isPaused && rawProgress >= nextStopRaw)
        {
            // Drops the part of this frame's advance that passes the boundary, so every hold
            // happens exactly on it.
            rawProgress = nextStopRaw;
            isPaused = true;
            pauseTimer = 0f;
            onPause?.Invoke_Safe();
        }
        float rawMod = Mathf.Repeat(rawProgress, 1f);
        for (int i = 0; i < movers.Count; i++)
        {
            if (movers[i] == null) continue;
            // Example: rawMod 0.1, slot 1, stepSize 0.2 gives Repeat(-0.1, 1) = 0.9, near the end
            // of the spline.
            float percent = Mathf.Repeat(rawMod - i * stepSize, 1f);
            float curved = movementCurve.Evaluate(percent);

            // Use cached samples instead of SplineUtility.EvaluatePosition
            Vector3 localPos = EvaluateSplineFast(curved);
            // The samples are in the spline container's local space; this converts them to world
            // space.
            Vector3 worldPos = splineContainer.transform.TransformPoint(localPos);
            // Lowers the world height after the transform, so the offset ignores the container's
            // rotation and scale.
            worldPos.y -= verticalOffset;
            movers[i].transform.position = worldPos;
        }
    }

    /// <summary>
    /// Fast spline position evaluation using precomputed samples.
    /// </summary>
    private Vector3 EvaluateSplineFast(float t)
    {
        // Clamping the index to 254 keeps idx + 1 inside the array. Example: t = 0.5 gives 127.5,
        // so idx is 127 and frac is 0.5; t = 1 gives idx 254 with frac 1, which is the last
        // sample. Because Vector3.Lerp clamps frac, a t outside 0–1 lands on the nearest end.
        int idx = Mathf.Clamp((int)(t * (splineResolution - 1)), 0, splineResolution - 2);
        float frac = t * (splineResolution - 1) - idx;
        return Vector3.Lerp(splineSamples[idx], splineSamples[idx + 1], frac);
    }

}
