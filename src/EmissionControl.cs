/*
 * Scales a material's emission colour by a value times magnitude and writes back the colour read
 * in Awake when disabled.
 */
using UnityEngine;

public class EmissionControl : MonoBehaviour
{
    public Material mat;
    private Color baseColor;

    public float magnitude;

    public float debugValue;

    Color referenceCol;

    private void Awake()
    {
        baseColor = mat.GetColor("_EmissionColor");

        referenceCol = baseColor;

    }

    private void Oestroy()
    {
        mat.SetColor("_EmissionColor", referenceCol);
    }
    private void OnDisable()
    {
        mat.SetColor("_EmissionColor", referenceCol);
    }

    public void UpdateMat(float val)
    {
        debugValue = val;
        // E.g. val 0.5 with magnitude 4 doubles the base emission.
        mat.SetColor("_EmissionColor", baseColor * (val * magnitude));
    }



}
