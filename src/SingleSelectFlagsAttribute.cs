using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SingleSelectFlagsAttribute : PropertyAttribute
{
    // Defines the indexes that should not be selectable by user
    public int[] ExcludedIndexes { get; }

    /// <summary>
    /// With no arguments, params passes an empty array, so ExcludedIndexes is never null here.
    /// </summary>
    public SingleSelectFlagsAttribute(params int[] excludedIndexes)
    {
        ExcludedIndexes = excludedIndexes;
    }
}
