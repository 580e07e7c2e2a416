/*
 * Property attribute storing a minimum, a maximum and a step that defaults to 0.1.
 */
using UnityEngine;

public class RangeStepAttribute : PropertyAttribute
{
    public float min;
    public float max;
    public float step;

    public RangeStepAttribute(float min, float max, float step = 0.1f)
    {
        this.min = min;
        this.max = max;
        this.step = step;
    }
}
