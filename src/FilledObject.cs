/*
 * Inspector-editable pairing of a prefab with its relative weight.
 */
using System;
using UnityEngine;

[Serializable]
public class FilledObject
{
    [Tooltip("The gameObject prefab to spawn")]
    public GameObject prefab;

    [Tooltip("Relative chance for this object (higher = rarer)")]
    public float weight;
}
