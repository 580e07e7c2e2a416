/*
 * Animates a Vector3 as defaultValue plus a curve-driven offset, with t cycling from 0 to 1 every
 * 1/speed seconds. The offset is applied only on the axes chosen in axesToAffect.
 */
using UnityEngine;
using System;

public class AdjustFieldVector3Modular : AdjustField<Vector3>
{
    /// <summary>
    /// Flag values combine, so X | Z is 5 and leaves Y at its default.
    /// </summary>
    [Flags]
    public enum Vector3Axis
    {
        X = 1 << 0,
        Y = 1 << 1,
        Z = 1 << 2
    }

    [Header("Animation Settings")]
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float speed = 1f;
    public float magnitude = 1f;

    public Vector3Axis axesToAffect = Vector3Axis.X | Vector3Axis.Y | Vector3Axis.Z;

    private float timer = 0f;

    void Update()
    {
        timer += Time.deltaTime * speed;
        float t = Mathf.Repeat(timer, 1f);
        float delta = curve.Evaluate(t) * magnitude;

        Vector3 offset = Vector3.zero;

        if ((axesToAffect & Vector3Axis.X) != 0)
            offset.x = delta;
        if ((axesToAffect & Vector3Axis.Y) != 0)
            offset.y = delta;
        if ((axesToAffect & Vector3Axis.Z) != 0)
            offset.z = delta;

        SetValue(defaultValue + offset);


    }
}
