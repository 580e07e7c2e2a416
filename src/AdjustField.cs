/*
 * Drives one value of type T on a chosen component, in one of three modes picked by propertyType:
 * an instance property or field (public or not) found by reflection, a shader property on the
 * renderer's material, or a blendshape weight on a SkinnedMeshRenderer. Subclasses compute the
 * value and call SetValue, which routes by mode, and GetValue reads it back the same way. Start
 * must run first: in property mode it stores the member's current value as defaultValue for
 * subclasses to offset from, while in material and blendshape modes it only logs setup errors. The
 * inspector attributes read the private bool properties so only the name field for the active mode
 * is shown.
 */
using UnityEngine;
using NaughtyAttributes;
using System.Reflection;
using System.Linq;
using System;

public abstract class AdjustField<T> : MonoBehaviour
{
    /// <summary>
    /// Selects which of the three name fields is used and which path GetValue and SetValue take.
    /// </summary>
    [SerializeField]
    private PropertyType propertyType = PropertyType.Property;
    public Component component;

    [PropertyDropdown("component")]
    [ShowIf("isProperty")]
    public string propertyName;


    [ShaderPropertyDropdown("component")]
    [ShowIf("isMaterial")]
    public string materialPropertyName;


    [BlendShapeDropdown("component")]
    [ShowIf("showBlendShape")]
    public string blendshapePropertyName;

    /// <summary>
    /// Holds no data; it exists so the inspector can show the error box when blendshape mode is
    /// chosen with a T other than float or int.
    /// </summary>
    [ShowIf("showBlendError")]
    [InfoBox("Blendshape needs to be float or int", EInfoBoxType.Error)]
    [SerializeField] private bool tmp = false;

    #region TypeAndInterfaceStuff
    /// <summary>
    /// Cached result of GetMemberInfo; once set it is returned for every later call, so changing
    /// propertyName or component afterwards does not change which member is used.
    /// </summary>
    private MemberInfo memberInfo;

    /// <summary>
    /// Returns typeof(T) unless a subclass overrides it.
    /// </summary>
    public virtual Type GetPropertyFilterType()
    {
        return typeof(T);
    }




    /// <summary>
    /// Blendshape weights are numbers, so blendshape mode accepts only float and int;
    /// showBlendShape and showBlendError split on this.
    /// </summary>
    private bool isIntOrFloat
    {
        get
        {
            return typeof(T) == typeof(float) || typeof(T) == typeof(int);
        }
    }
    private bool isProperty
    {
        get
        {
            return propertyType == PropertyType.Property;
        }
    }

    private bool isMaterial
    {
        get
        {
            return propertyType == PropertyType.Material;
        }
    }

    private bool isBlendshape
    {
        get
        {
            return propertyType == PropertyType.Blendshape;
        }
    }

    private bool showBlendShape
    {
        get
        {
            return isBlendshape && isIntOrFloat;
        }
    }

    private bool showBlendError
    {
        get
        {
            return isBlendshape && !isIntOrFloat;
        }
    }
    #endregion



    /// <summary>
    /// Baseline captured in Start from the member in property mode; in material and blendshape
    /// modes it stays default(T), for example 0 for float.
    /// </summary>
    protected T defaultValue;

    public bool debug = false;
    /// <summary>
    /// Virtual so subclasses can extend it; an override that skips base.Start() leaves defaultValue
    /// uncaptured.
    /// </summary>
    protected virtual void Start()
    {
        if (debug)
        {
            // With debug on, logs the name of every instance property and field on the component,
            // public or not, to help pick propertyName.
            component.GetType().GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(m => m is PropertyInfo || m is FieldInfo)
                    .ToList().ForEach(x => Debug.Log(x.Name));
        }

        if (isProperty)
        {
            var val = GetMemberValue();

            // The type test fails on null, so a member holding null logs the error and leaves
            // defaultValue unset; an int field with T float also fails, since a boxed int is not a
            // float.
            if (val is T)
            {
                defaultValue = (T)val;
            }
            else
            {
                Debug.LogError($"Property/Field '{GetMemberInfo().Name}' on {component.GetType().Name} is of type {val?.GetType().Name ?? "null"}, not {typeof(T).Name}", this);
            }
        }
        else if (isMaterial)
        {
            // These checks only log; nothing is corrected, so later SetValue calls log again and
            // write nothing.
            if (!(component is Renderer))
            {
                Debug.LogError("Component must be a Renderer for Material property type", this);
            }

            if (string.IsNullOrEmpty(materialPropertyName))
            {
                Debug.LogError("Material property name is required for Material property type", this);
            }
        }
        else if (isBlendshape)
        {
            if (!(component is SkinnedMeshRenderer))
            {
                Debug.LogError("Component must be a SkinnedMeshRenderer for Blendshape property type", this);
            }
            if (string.IsNullOrEmpty(blendshapePropertyName))
            {
                Debug.LogError("Blendshape property name is required for Blendshape property type", this);
            }
        }
    }

    /// <summary>
    /// Maps propertyType to its matching name field; any other enum value falls back to
    /// propertyName.
    /// </summary>
    protected string GetCurrentPropertyName()
    {
        switch (propertyType)
        {
            case PropertyType.Property:
                return propertyName;
            case PropertyType.Material:
                return materialPropertyName;
            case PropertyType.Blendshape:
                return blendshapePropertyName;
            default:
                return propertyName;
        }
    }

    /// <summary>
    /// Resolves propertyName on the component's runtime type, trying a property before a field of
    /// the same name, public or not. When component or propertyName is missing it returns null
    /// without caching, so a later call can still resolve once they are set.
    /// </summary>
    protected MemberInfo GetMemberInfo()
    {
        if (memberInfo != null)
        {
            return memberInfo;
        }

        if (component == null || string.IsNullOrEmpty(propertyName))
        {
            return null;
        }

        Type componentType = component.GetType();

        // Check for a property first
        memberInfo = (MemberInfo)componentType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        // If no property, check for a field
        if (memberInfo == null)
        {
            memberInfo = componentType.GetField(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }

        return memberInfo;
    }

    /// <summary>
    /// Reads the live value for the active mode: blendshape mode returns a boxed float weight, or
    /// 0f when the mesh or shape is missing; material mode defers to GetShaderPropertyValue and may
    /// return null; property mode throws InvalidOperationException when no member was resolved.
    /// </summary>
    protected object GetValue()
    {
        if (propertyType == PropertyType.Blendshape)
        {
            var renderer = component as SkinnedMeshRenderer;
            if (renderer != null)
            {
                if (renderer.sharedMesh == null)
                {
                    Debug.LogError("SkinnedMeshRenderer has no mesh", this);
                    return 0f;
                }

                int blendIndex = renderer.sharedMesh.GetBlendShapeIndex(blendshapePropertyName);
                if (blendIndex == -1)
                {
                    Debug.LogWarning($"Blendshape '{blendshapePropertyName}' not found in the mesh.", this);
                    return 0f;
                }
                else
                {
                    // The weight comes back as a boxed float even when T is int.
                    return renderer.GetBlendShapeWeight(blendIndex);
                }
            }

            Debug.LogError("Component is not a SkinnedMeshRenderer", this);
            return 0f;
        }
        else if (propertyType == PropertyType.Material)
        {
            var rend = component as Renderer;
            if (rend != null)
            {
                return GetShaderPropertyValue(rend);
            }

            Debug.LogError("Component is not a Renderer", this);
            return null;
        }
        else
        {
            MemberInfo member = GetMemberInfo();

            if (member is FieldInfo field)
            {
                return field.GetValue(component);
            }
            else if (member is PropertyInfo property)
            {
                return property.GetValue(component);
            }
            else
            {
                // member is null here when nothing matched, so the message ends without a type
                // name.
                throw new InvalidOperationException("Unsupported member type: " + member?.GetType().Name);
            }
        }
    }


    /// <summary>
    /// Same lookup as the property branch of GetValue, but returns null instead of throwing when no
    /// member was found; Start relies on that to log its type error.
    /// </summary>
    protected object GetMemberValue()
    {
        MemberInfo member = GetMemberInfo();

        if (member is PropertyInfo property)
        {
            return property.GetValue(component);
        }
        else if (member is FieldInfo field)
        {
            return field.GetValue(component);
        }

        return null;
    }

    /// <summary>
    /// Writes val through the path for the active mode: in material mode the runtime type of val
    /// picks the shader setter, and in blendshape mode val is turned into a clamped float weight.
    /// </summary>
    protected virtual void SetValue(T val)
    {
        switch (propertyType)
        {
            case PropertyType.Property:

                MemberInfo member = GetMemberInfo();

                if (member is PropertyInfo property)
                {
                    property.SetValue(component, val);
                }
                else if (member is FieldInfo field)
                {
                    field.SetValue(component, val);
                }
                else
                {
                    Debug.LogWarning("Unsupported member type or not found: '" + propertyName + "'", this);
                }
                break;

            case PropertyType.Material:
                var rend = component as Renderer;
                if (rend != null)
                {
                    SetShaderProperty(rend, val);
                }
                else
                {
                    Debug.LogError("Component is not a Renderer", this);
                }
                break;

            case PropertyType.Blendshape:
                var skinnedRend = component as SkinnedMeshRenderer;
                if (skinnedRend != null)
                {
                    SetBlendShape(skinnedRend, val);
                }
                else
                {
                    Debug.LogError("Component is not a SkinnedMeshRenderer", this);
                }
                break;
        }
    }

    /// <summary>
    /// Reading rend.material gives this renderer its own material instance, so reads and writes
    /// here touch only this renderer, not the shared asset. The getter is chosen from T: Vector3
    /// and Vector2 are cut from the stored Vector4, so (1,2,3,4) reads as (1,2,3); any Texture
    /// subtype uses GetTexture; other types log a warning and return null.
    /// </summary>
    protected object GetShaderPropertyValue(Renderer rend)
    {
        if (rend == null)
        {
            Debug.LogError("Renderer is null", this);
            return null;
        }

        var mat = rend.material;
        if (mat == null || string.IsNullOrEmpty(materialPropertyName))
        {
            Debug.LogError("Material or property name is missing.", this);
            return null;
        }

        if (!mat.HasProperty(materialPropertyName))
        {
            Debug.LogWarning("Material does not have a property '" + materialPropertyName + "'", this);
            return null;
        }

        var type = typeof(T);
        if (type == typeof(float))
        {
            return mat.GetFloat(materialPropertyName);
        }
        else if (type == typeof(int))
        {
            return mat.GetInt(materialPropertyName);
        }
        else if (type == typeof(Color))
        {
            return mat.GetColor(materialPropertyName);
        }
        else if (type == typeof(Vector4))
        {
            return mat.GetVector(materialPropertyName);
        }
        else if (type == typeof(Vector3))
        {
            var v4 = mat.GetVector(materialPropertyName);
            return new Vector3(v4.x, v4.y, v4.z);
        }
        else if (type == typeof(Vector2))
        {
            var v4 = mat.GetVector(materialPropertyName);
            return new Vector2(v4.x, v4.y);
        }
        else if (type == typeof(Texture) || typeof(Texture).IsAssignableFrom(type))
        {
            return mat.GetTexture(materialPropertyName);
        }
        else
        {
            Debug.LogWarning(string.Format("Unsupported property type '{0}' for shader property '{1}'", type, materialPropertyName));
        }

        return null;
    }


    /// <summary>
    /// Unlike the getter, this dispatches on the runtime type of value; Vector3 and Vector2 widen
    /// to Vector4 with the missing components set to 0, so writing (1,2,3) stores (1,2,3,0).
    /// </summary>
    protected void SetShaderProperty(Renderer rend, object value)
    {
        if (rend == null)
        {
            Debug.LogError("Renderer is null", this);
            return;
        }

        var mat = rend.material;
        if (mat == null || string.IsNullOrEmpty(materialPropertyName))
        {
            Debug.LogError("Material or property name is missing.", this);
            return;
        }

        if (!mat.HasProperty(materialPropertyName))
        {
            Debug.LogWarning("Material does not have a property '" + materialPropertyName + "'", this);
            return;
        }

        var type = value.GetType();
        if (type == typeof(float))
        {
            mat.SetFloat(materialPropertyName, (float)value);
        }
        else if (type == typeof(int))
        {
            mat.SetInt(materialPropertyName, (int)value);
        }
        else if (type == typeof(Color))
        {
            mat.SetColor(materialPropertyName, (Color)value);
        }
        else if (type == typeof(Vector4))
        {
            mat.SetVector(materialPropertyName, (Vector4)value);
        }
        else if (type == typeof(Vector3))
        {
            mat.SetVector(materialPropertyName, (Vector3)value);
        }
        else if (type == typeof(Vector2))
        {
            mat.SetVector(materialPropertyName, (Vector2)value);
        }
        else if (type == typeof(Texture) || value is Texture)
        {
            mat.SetTexture(materialPropertyName, (Texture)value);
        }
        else
        {
            Debug.LogWarning(string.Format("Unsupported value type '{0}' for shader property '{1}'", type, materialPropertyName));
        }
    }


    /// <summary>
    /// Turns val into a float weight: a float is used as is, an int is widened, and anything else
    /// becomes 0 with a warning.
    /// </summary>
    protected void SetBlendShape(SkinnedMeshRenderer rend, object val)
    {
        if(rend == null)
        {
            Debug.LogError("SkinnedMeshRenderer is null", this);
            return;
        }

        if (rend.sharedMesh == null)
        {
            Debug.LogError("SkinnedMeshRenderer has no mesh", this);
            return;
        }

        float weight;

        if (val is float) weight = (float)val;
        else if (val is int) weight = (int)val;
        else weight = 0f;
        if (!(val is float || val is int))
        {
            // Log a warning if the value is not a float or int
            Debug.LogWarning($"Expected a float or int for blendshape weight, but received {val.GetType()}. Using 0.", this);
        }


        int blendIndex = rend.sharedMesh.GetBlendShapeIndex(blendshapePropertyName);
        if (blendIndex == -1)
        {
            Debug.LogWarning("Blendshape '" + blendshapePropertyName + "' not found in the mesh.", this);
            return;
        }

        // Weights are clamped to 0..100 before writing, so 130 is stored as 100 and -5 as 0.
        rend.SetBlendShapeWeight(blendIndex, Mathf.Clamp(weight, 0, 100));
    }
}
