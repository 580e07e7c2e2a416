/*
 * Each frame sets the float to defaultValue plus curve(t) times magnitude, with t cycling from 0
 * to 1 every 1/speed seconds; speed 2 gives half-second cycles.
 */
using UnityEngine;

public class AdjustFieldFloatModular : AdjustField<float>
{
    [Header("Animation Settings")]
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float speed = 1f;
    public float magnitude = 1f;


    private float timer = 0f;

    void Update()
    {
        timer += Time.deltaTime * speed;
        float t = Mathf.Repeat(timer, 1f);
        float delta = curve.Evaluate(t) * magnitude;
        
        SetValue(defaultValue + delta);
    }
}
