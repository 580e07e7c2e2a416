using System;
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Splines;

[Serializable]
public class TransformSampleData
{
    /// <summary>
    /// Stores the world rotation of an object sampled along the spline.
    /// </summary>
    public Quaternion rotation;
    /// <summary>
    /// Stores the world position of an object sampled along the spline.
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// Constructor to initialize transform sample data.
    /// </summary>
    /// <param name="rotation">World rotation as a quaternion</param>
    /// <param name="position">World position as a Vector3</param>
    public TransformSampleData(Quaternion rotation, Vector3 position)
    {
        this.rotation = rotation;
        this.position = position;
    }
}

/// <summary>
/// Caches transforms per spline t. sampledTs must stay sorted and hold exactly the dictionary keys
/// for the binary searches to work.
/// </summary>
public class SplineTransformSampler : MonoBehaviour
{
    /// <summary>
    /// Dictionary mapping spline t-values (0 to 1) to precomputed transform data.
    /// </summary>
    [HideInInspector] public Dictionary<float, TransformSampleData> transformLookup = new();
    
    /// <summary>
    /// Sorted list of sampled t-values for efficient binary search lookup.
    /// </summary>
    [HideInInspector] public List<float> sampledTs = new();

    public string CachedString;

    private void Awake()
    {
        // Replaces both collections with data from CachedString. A cache that cannot be read
        // leaves both empty.
        RotationSaver.LoadData(CachedString, out transformLookup, out sampledTs);
    }

    /// <summary>
    /// Adds a sampled transform to the lookup dictionary and maintains sorted order.
    /// </summary>
    /// <param name="t">Spline parameter (0 to 1)</param>
    /// <param name="rotation">Object rotation at this point</param>
    /// <param name="position">Object position at this point</param>
    public void AddTransformSample(float t, Quaternion rotation, Vector3 position)
    {
        // Values above 1 are rejected; negative values are not checked.
        if (t > 1) return;
        // Keys match by exact float equality, so a repeated t keeps the first sample.
        if (!transformLookup.ContainsKey(t))
        {
            transformLookup[t] = new TransformSampleData(rotation, position);
            
            int index = sampledTs.BinarySearch(t);
            // A negative result is the complement of the insertion point, which keeps sampledTs
            // sorted.
            if (index < 0)
                index = ~index;
            sampledTs.Insert(index, t);
        }
    }
    
    /// <summary>
    /// Retrieves the precomputed transform data closest to a given t-value using binary search.
    /// </summary>
    /// <param name="t">Spline parameter (0 to 1)</param>
    /// <returns>Closest sampled transform data</returns>
    public TransformSampleData GetClosestTransformData(float t)
    {
        // With no samples, this returns identity rotation at the world origin rather than null.
        if (sampledTs.Count == 0)
            return new TransformSampleData(Quaternion.identity, Vector3.zero);

        int index = sampledTs.BinarySearch(t);
        if (index >= 0)
            return transformLookup[sampledTs[index]];

        index = ~index;
        // Targets outside the sampled range clamp to the first or last sample.
        if (index == 0)
            return transformLookup[sampledTs[0]];

        if (index >= sampledTs.Count)
            return transformLookup[sampledTs[sampledTs.Count - 1]];

        float prevT = sampledTs[index - 1];
        float nextT = sampledTs[index];
        // A tie goes to nextT. Example: with samples at 0.2 and 0.4, t = 0.25 returns the 0.2
        // sample.
        float closestT = (Mathf.Abs(t - prevT) < Mathf.Abs(t - nextT)) ? prevT : nextT;

        return transformLookup[closestT];
    }
}
