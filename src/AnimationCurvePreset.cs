/*
 * Holds a single AnimationCurve as a reusable ScriptableObject asset.
 */
using UnityEngine;

public class AnimationCurvePreset : ScriptableObject
{
    public AnimationCurve curve;
}
