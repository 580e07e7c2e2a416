/*
 * Oscillates the target value each frame around the captured defaultValue by adding magnitude
 * times the sine of a growing phase.
 */
using UnityEngine;

public class AdjustFieldFloatSine : AdjustField<float>
{


    public float speed;
    public float magnitude;
    public bool keepPositive = false;
    private float timer;

    private void Update()
    {
        timer += Time.deltaTime * speed;
        // keepPositive maps the sine from -1..1 to 0..1, so with magnitude 2 around 5 the value
        // spans 5..7 instead of 3..7.
        float val = keepPositive ? (Mathf.Sin(timer) * 0.5f) + 0.5f : Mathf.Sin(timer);

        val *= magnitude;
        float valNew = defaultValue + val;
        SetValue(valNew);
    }
}
