/*
 * Sets the light's color to the gradient sampled at val, which Gradient.Evaluate reads over the 0
 * to 1 range.
 */
using UnityEngine;

public class LightColorAdjustment : MonoBehaviour, IAdjustable
{
    public Light light;
    public Gradient gradient;

    public void UpdateProperty(float val)
    {
        light.color = gradient.Evaluate(val);
    }

}
