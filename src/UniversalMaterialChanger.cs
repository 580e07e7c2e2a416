using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Drives one shader property on every scene material whose name contains rend's material name. The
/// value is pushed whenever the field differs from the last applied value.
/// </summary>
public class UniversalMaterialChanger : MonoBehaviour
{
    [Header("Target Settings")] public Renderer rend;

    /// <summary>
    /// Filled only by UpdateRendererList; renderers added later are not included until it is called
    /// again.
    /// </summary>
    private Material[] materials;

    [Header("Property Settings"), ShaderPropertyDropdown(nameof(rend))]
    public string propertyName;

    /// <summary>
    /// Serialized so the ShowIf fields work in edit mode. At runtime it is set by
    /// DetectPropertyType or SetPropertyType.
    /// </summary>
    [SerializeField] private PropertyType detectedPropertyType;

    // For Color, Float, and Vector types, we add a header above the value inputs.
    [Header("Values")] [ShowIf("IsColorProperty")]
    public Color colorValue = Color.white;

    [ShowIf("IsFloatProperty")] public float floatValue = 1f;
    [ShowIf("IsVectorProperty")] public Vector4 vectorValue = Vector4.one;
    [ShowIf("IsTextureProperty")] public Texture textureValue;

    // Cached references and last values for change detection.
    private Material targetMaterial;
    private float lastFloatVal;
    private Color lastColorVal;
    private Vector4 lastVectorVal;
    private Texture lastTextureVal;
    private string lastPropertyName;

    #region Setup
    
    private void Start()
    {
        // Populate material list at startup.
        UpdateRendererList();
    }

    private void OnValidate()
    {
        // Cache target material for inspector property type detection
        // This is needed for the dropdown to work properly in the inspector
        if (rend == null)
        {
            detectedPropertyType = PropertyType.Unknown;
            return;
        }
        
        // Reads sharedMaterial so editing in the inspector does not create material copies.
        targetMaterial = rend.sharedMaterial;
    }

    /// <summary>
    /// Updates the list of materials to apply changes to.
    /// </summary>
    public void UpdateRendererList()
    {
        if (rend == null)
            return;
            
        // We use the material, as this instantiates the material and it wont affect the original material
        targetMaterial = rend.material;
        if (targetMaterial == null)
        {
            Debug.LogError("Could not find material");
            return;
        }

        // Auto-detect the property type
        DetectPropertyType();

        // Gather all renderers with materials containing the target material's name.
        var allRenderers = FindObjectsOfType<Renderer>();
        var list = new List<Material>();
        
        foreach (var r in allRenderers)
        {
            foreach (var m in r.materials)
            {
                // This is a substring match: for example, a base name "Metal" also matches
                // "MetalDark". rend's own instance matches too.
                if (m.name.Contains(targetMaterial.name.Replace(" (Instance)", "")))
                {
                    list.Add(m);
                }
            }
        }
        
        materials = list.ToArray();

        // Set initial values based on the current property state
        InitializeValuesFromMaterial();
    }

    private void DetectPropertyType()
    {
        // Reset to unknown if anything is wrong
        if (targetMaterial == null || string.IsNullOrEmpty(propertyName))
        {
            detectedPropertyType = PropertyType.Unknown;
            return;
        }

        // Check if the property exists
        if (!targetMaterial.HasProperty(propertyName))
        {
            detectedPropertyType = PropertyType.Unknown;
            return;
        }

        // Detect the property type using the shader's property metadata
        Shader shader = targetMaterial.shader;
        int propertyCount = shader.GetPropertyCount();

        for (int i = 0; i < propertyCount; i++)
        {
            if (shader.GetPropertyName(i) != propertyName)
                continue;

            var t = shader.GetPropertyType(i);

            switch (t)
            {
                case UnityEngine.Rendering.ShaderPropertyType.Texture:
                    detectedPropertyType = PropertyType.Texture;
                    break;
                case UnityEngine.Rendering.ShaderPropertyType.Color:
                    detectedPropertyType = PropertyType.Color;
                    break;
                case UnityEngine.Rendering.ShaderPropertyType.Vector:
                    detectedPropertyType = PropertyType.Vector;
                    break;
                case UnityEngine.Rendering.ShaderPropertyType.Range:
                // Range properties are stored as floats, so they are handled as Float.
                case UnityEngine.Rendering.ShaderPropertyType.Float:
                    detectedPropertyType = PropertyType.Float;
                    break;
                default:
                    detectedPropertyType = PropertyType.Unknown;
                    break;
            }
            return;
        }

        // Reached only when HasProperty passed but no shader property name matched exactly.
        detectedPropertyType = PropertyType.Unknown;
        Debug.LogWarning($"Property '{propertyName}' not found in shader '{shader.name}'");
    }

    private void InitializeValuesFromMaterial()
    {
        // Loads the current material value into the field and its last value, so the first Update
        // sees no change and overwrites nothing.
        if (targetMaterial == null || !targetMaterial.HasProperty(propertyName) ||
            detectedPropertyType == PropertyType.Unknown)
            return;

        try
        {
            switch (detectedPropertyType)
            {
                case PropertyType.Color:
                    colorValue = targetMaterial.GetColor(propertyName);
                    lastColorVal = colorValue;
                    break;
                case PropertyType.Float:
                    floatValue = targetMaterial.GetFloat(propertyName);
                    lastFloatVal = floatValue;
                    break;
                case PropertyType.Vector:
                    vectorValue = targetMaterial.GetVector(propertyName);
                    lastVectorVal = vectorValue;
                    break;
                case PropertyType.Texture:
                    textureValue = targetMaterial.GetTexture(propertyName);
                    lastTextureVal = textureValue;
                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning($"Failed to initialize value for property '{propertyName}': {e.Message}");
        }
    }
    #endregion

    #region Logic
    private void Update()
    {
        if (detectedPropertyType == PropertyType.Unknown || materials == null)
            return;

        bool hasChanged = false;
        // Check if relevant value has changed.
        switch (detectedPropertyType)
        {
            case PropertyType.Color:
                hasChanged = (lastColorVal != colorValue);
                break;
            case PropertyType.Float:
                // Approximately avoids re-applying on tiny float differences.
                hasChanged = !Mathf.Approximately(lastFloatVal, floatValue);
                break;
            case PropertyType.Vector:
                hasChanged = (lastVectorVal != vectorValue);
                break;
            case PropertyType.Texture:
                // Textures are compared by reference.
                hasChanged = (lastTextureVal != textureValue);
                break;
        }

        if (!hasChanged)
            return;

        ApplyChanges();
        // Stored after applying, so the next frame sees no change until the field moves again.
        UpdateLastValues();
    }

    private void UpdateLastValues()
    {
        switch (detectedPropertyType)
        {
            case PropertyType.Color:
                lastColorVal = colorValue;
                break;
            case PropertyType.Float:
                lastFloatVal = floatValue;
                break;
            case PropertyType.Vector:
                lastVectorVal = vectorValue;
                break;
            case PropertyType.Texture:
                lastTextureVal = textureValue;
                break;
        }
    }
    #endregion

    #region External Commands

    /// <summary>
    /// Applies the current property value to all target materials.
    /// </summary>
    public void ApplyChanges()
    {
        if (materials == null || detectedPropertyType == PropertyType.Unknown)
            return;

        foreach (var mat in materials)
        {
            SetProperty(mat);
        }
    }

    /// <summary>
    /// (For external calls on an UnityAction or Events)
    /// Updates the shader's float property with the provided value.
    /// </summary>
    /// <param name="newFloat">New float value</param>
    public void UpdateFloat(float newFloat)
    {
        // The field is applied by the next Update that sees a change. Call ApplyChanges to push it
        // at once.
        floatValue = newFloat;
    }

    /// <summary>
    /// (For external calls on an UnityAction or Events)
    /// Changes the value of the shader's color property to make it the same colour as whatever was input.
    /// </summary>
    /// <param name="newColor">New color value</param>
    public void UpdateColor(Color newColor)
    {
        colorValue = newColor;
    }

    /// <summary>
    /// (For external calls on an UnityAction or Events)
    /// Applies a new vector value to the shader's vector property.
    /// </summary>
    /// <param name="newVector">New vector value</param>
    public void UpdateVector(Vector4 newVector)
    {
        vectorValue = newVector;
    }

    /// <summary>
    /// (For external calls on an UnityAction or Events)
    /// Updates the shader's texture property with the provided texture.
    /// </summary>
    /// <param name="newTexture">New texture to apply</param>
    public void UpdateTexture(Texture newTexture)
    {
        textureValue = newTexture;
    }

    #endregion

    #region Set & Apply Methods

    private void SetProperty(Material material)
    {
        // Checked per material, since name-matched materials can use other shaders.
        if (!material.HasProperty(propertyName) || detectedPropertyType == PropertyType.Unknown)
            return;

        try
        {
            switch (detectedPropertyType)
            {
                case PropertyType.Color:
                    material.SetColor(propertyName, colorValue);
                    break;
                case PropertyType.Float:
                    material.SetFloat(propertyName, floatValue);
                    break;
                case PropertyType.Vector:
                    material.SetVector(propertyName, vectorValue);
                    break;
                case PropertyType.Texture:
                    material.SetTexture(propertyName, textureValue);
                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning($"Failed to set property '{propertyName}' on material '{material.name}': {e.Message}");
        }
    }
    #endregion

    #region Getters and Setters
    /// <summary>
    /// Get the current detected property type
    /// </summary>
    public PropertyType GetDetectedPropertyType()
    {
        return detectedPropertyType;
    }

    /// <summary>
    /// Manually set the property type if auto-detection doesn't work
    /// </summary>
    public void SetPropertyType(PropertyType type)
    {
        // Overrides detection. The current value is then read using the forced type, and any
        // exception is logged.
        detectedPropertyType = type;
        InitializeValuesFromMaterial();
    }

    // --- Helper methods for ShowIf conditions ---
    
    private bool IsColorProperty() => detectedPropertyType == PropertyType.Color;
    private bool IsFloatProperty() => detectedPropertyType == PropertyType.Float;
    private bool IsVectorProperty() => detectedPropertyType == PropertyType.Vector;
    private bool IsTextureProperty() => detectedPropertyType == PropertyType.Texture;
    #endregion

    public enum PropertyType
    {
        Color,
        Float,
        Vector,
        Texture,
        Unknown
    }
}
