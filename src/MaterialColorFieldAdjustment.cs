/*
 * Drives one color property of a shared material from a gradient, either through UpdateProperty
 * with a 0 to 1 value or each frame from currentVal. The color read in Start is written back on
 * disable and destroy, so the material returns to its starting color.
 */
using UnityEngine;
using NaughtyAttributes;

public class MaterialColorFieldAdjustment : MonoBehaviour, IAdjustable
{
    [SerializeField] Material mat;
    [SerializeField] Gradient gradient;
    [SerializeField] string colorPropertyName;
    [SerializeField] bool useLerpAction;

    [SerializeField, ShowIf("useLerpAction")] float currentVal;
    [SerializeField, ShowIf("useLerpAction")] bool updateColor;

    private Color referenceColor;

    private void OnDisable()
    {
        mat.SetColor(colorPropertyName, referenceColor);
    }

    private void OnDestroy()
    {
        mat.SetColor(colorPropertyName, referenceColor);
    }

    private void Start()
    {
        referenceColor = mat.GetColor(colorPropertyName);
    }

    private void Update()
    {
        // Either flag alone turns on per-frame evaluation of currentVal.
        if (!useLerpAction && !updateColor) return;

        Color color = gradient.Evaluate(currentVal);

        mat.SetColor(colorPropertyName, color);
    }

    public void UpdateProperty(float val)
    {
        Color color = gradient.Evaluate(val);
        mat.SetColor(colorPropertyName, color);
    }

    public void SetUpdateColor(bool updateColor)
    {
        this.updateColor = updateColor;
    }
}
