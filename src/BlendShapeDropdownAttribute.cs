/*
 * Property attribute holding one string, the name of a renderer field.
 */
using UnityEngine;

public class BlendShapeDropdownAttribute : PropertyAttribute
{
    public string RendererFieldName;

    public BlendShapeDropdownAttribute(string rendererFieldName)
    {
        RendererFieldName = rendererFieldName;
    }
}
