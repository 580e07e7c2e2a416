/*
 * Animates a Vector3 field, read and written through AdjustField's GetValue and SetValue, from its
 * current value to newVector over lerpTime seconds shaped by curve.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

public class LerpVectorAction : AdjustField<Vector3>
{
    public Vector3 newVector;
    [ReadOnly, SerializeField] private bool lerpingVector;
    [SerializeField] private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    private float time;
    Vector3 startVector;

    [MinValue(0)] public float lerpTime = 1f;
    public void LerpVector()
    {
        // Calls are ignored while a lerp is running.
        if (lerpingVector) return;

        // Check if property is a Vector3
        object value = GetValue();
        if (value is Vector3)
        {
            startVector = (Vector3)value;
            StartCoroutine(LerpLogic(newVector));
        }
        else
        {
            Debug.LogError("LerpVectorAction: Property is not of type Vector3");
        }
    }
    private IEnumerator LerpLogic(Vector3 target)
    {
        lerpingVector = true; // set inside lerp so it can be turned false when interrupted
        time = 0f;
        while (time < lerpTime)
        {
            float normalStep = time / lerpTime;
            float step = curve.Evaluate(normalStep);
            // Unclamped, so a curve value of 1.2 from (0,0,0) to (10,0,0) gives (12,0,0), allowing
            // overshoot.
            Vector3 lastFrameVector = Vector3.LerpUnclamped(startVector, target, step);
            SetValue(lastFrameVector);
            time += Time.deltaTime;
            yield return null;
        }
        // Sets the exact target after the loop; with lerpTime 0 only this line runs.
        SetValue(target);
        lerpingVector = false;
    }
}
