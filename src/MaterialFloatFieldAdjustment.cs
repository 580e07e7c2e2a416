/*
 * Sets one float property of a material to any value passed to UpdateProperty, and on destroy
 * writes back the value Start read.
 */
using UnityEngine;

public class MaterialFloatFieldAdjustment : MonoBehaviour, IAdjustable
{
    public Material mat;
    public string floatPropertyName;

    private float referenceValue;

    private void Reset()
    {
        mat.SetFloat(floatPropertyName, referenceValue);
    }

    public void Start()
    {
        referenceValue = mat.GetFloat(floatPropertyName);
    }

    private void OnDestroy()
    {
        Reset();
    }

    public void UpdateProperty(float val)
    {
        mat.SetFloat(floatPropertyName, val);
    }
}
