/*
 * Animates a float field, read and written through AdjustField's GetValue and SetValue, from its
 * current value to newFloat over lerpTime seconds along curve. LerpVector only logs an error.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

public class LerpFloatAction : AdjustField<float>
{
    public float newFloat;
    [ReadOnly, SerializeField] private bool lerpingFloat;
    [SerializeField] private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    private float time;
    float startFloat;

    [MinValue(0)] public float lerpTime = 1f;
    public void LerpVector() 
    {
        Debug.LogError("THIS IS DEPRECATED USE LERPFLOAT INSTEAD",this);
    }
    public void LerpFloat()
    {
        // Calls are ignored while a lerp is running.
        if (lerpingFloat) return;

        // Check if property is a float
        object value = GetValue();
        if (value is float)
        {
            startFloat = (float)value;
            StartCoroutine(LerpLogic(newFloat));
        }
        else
        {
            Debug.LogError("LerpFloatAction: Property is not of type float");
        }
    }

    private IEnumerator LerpLogic(float target)
    {
        lerpingFloat = true; // set inside lerp so it can be turned false when interrupted
        time = 0f;
        while (time < lerpTime)
        {
            // With lerpTime 2 and time 0.5, the curve is sampled at 0.25; Mathf.Lerp clamps, so
            // curve values outside 0..1 cannot push past startFloat or the target.
            float normalStep = time / lerpTime;
            float step = curve.Evaluate(normalStep);
            float lastFrameFloat = Mathf.Lerp(startFloat, target, step);
            SetValue(lastFrameFloat);
            time += Time.deltaTime;
            yield return null;
        }
        // The loop exits before time reaches lerpTime, so this sets the exact target; with
        // lerpTime 0 the loop is skipped and only this runs.
        SetValue(target);
        lerpingFloat = false;
    }

}
