/*
 * ScriptableObject asset that keeps a serialized list of string keys. AddAdjuster skips
 * duplicates, so the list behaves as a set. Adjusters returns the same list instance that this
 * asset serializes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SpeedAdjusters", menuName = "Game/Speed Adjusters")]
public class SpeedAdjusters : ScriptableObject
{
    [SerializeField]
    private List<string> adjusters = new List<string>();
    public List<string> Adjusters => adjusters;

    public void AddAdjuster(string adjuster)
    {
        if (!adjusters.Contains(adjuster))
        {
            adjusters.Add(adjuster);
        }
    }

    /// <summary>
    /// Removes only the first match and does nothing if the key is absent.
    /// </summary>
    public void RemoveAdjuster(string adjuster)
    {
        adjusters.Remove(adjuster);
    }

    /// <summary>
    /// An out-of-range index is ignored instead of throwing.
    /// </summary>
    public void RemoveAdjusterAt(int index)
    {
        if (index >= 0 && index < adjusters.Count)
        {
            adjusters.RemoveAt(index);
        }
    }

    public bool Contains(string adjuster)
    {
        return adjusters.Contains(adjuster);
    }
}
