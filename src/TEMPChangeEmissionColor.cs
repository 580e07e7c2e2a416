/*
 * Writes a chosen HDR color into one named shader color property of a mesh renderer's material
 * when ChangeColor is called.
 */
using UnityEngine;

public class TEMPChangeEmissionColor : MonoBehaviour
{
    [ShaderPropertyDropdown("meshRenderer", typeof(Color))]
    public string property;
    
    public MeshRenderer meshRenderer;
    
    [ColorUsage(true, true)]
    public Color colorToChangeTo;
    
    private Material mat;

    public void ChangeColor()
    {
        // Reading material gives this renderer its own material instance, so other objects sharing
        // the asset keep their color.
        mat = meshRenderer.material;
        mat.SetColor(property, colorToChangeTo);
    }
}
