using System;
using System.Collections.Generic;
using UnityEngine;

// A serializable data structure for storing transform data.
[Serializable]
public class SavedTransformData
{
    public float t; // Sample point on the spline.
    public Quaternion rotation; // World rotation at t.
    public Vector3 position; // World position at t.
}

// Wrapper for serializing a List<T>.
[Serializable]
public class Serialization<T>
{
    /// <summary>
    /// JsonUtility cannot serialize a bare List as the root object, so the list is wrapped here.
    /// The field name must stay "items", since that is the key in the saved JSON.
    /// </summary>
    public List<T> items;
    public Serialization(List<T> items)
    {
        this.items = items;
    }
    public List<T> ToList() { return items; }
}

public class RotationSaver
{
    /// <summary>
    /// Saves transform data from a lookup dictionary into a JSON string.
    /// </summary>
    public static string SaveData(Dictionary<float, TransformSampleData> transformLookup)
    {
        // Dictionary enumeration order is not guaranteed, so saved entries are unordered; LoadData
        // sorts them.
        List<SavedTransformData> dataToSave = new List<SavedTransformData>();
        foreach (var kvp in transformLookup)
        {
            dataToSave.Add(new SavedTransformData {
                t = kvp.Key,
                rotation = kvp.Value.rotation,
                position = kvp.Value.position
            });
        }
        string json = JsonUtility.ToJson(new Serialization<SavedTransformData>(dataToSave));
        return json;
    }

    /// <summary>
    /// Loads transform data from a JSON string into lookup collections.
    /// </summary>
    public static void LoadData(string savedData, out Dictionary<float, TransformSampleData> transformLookup, out List<float> sampledTs)
    {
        // Use "items" (lowercase) to match the JSON produced by JsonUtility.
        Serialization<SavedTransformData> wrapper = JsonUtility.FromJson<Serialization<SavedTransformData>>(savedData);
        if (wrapper == null || wrapper.items == null)
        {
            Debug.LogError("Deserialization failed or no items found in savedData!");
            transformLookup = new Dictionary<float, TransformSampleData>();
            sampledTs = new List<float>();
            return;
        }
        transformLookup = new Dictionary<float, TransformSampleData>();
        foreach (var data in wrapper.items)
        {
            // A t that appears twice in the JSON keeps the later entry.
            transformLookup[data.t] = new TransformSampleData(data.rotation, data.position);
        }
        // Built from the keys, so the list holds no duplicates and matches the dictionary one to
        // one.
        sampledTs = new List<float>(transformLookup.Keys);
        sampledTs.Sort();
    }
}
