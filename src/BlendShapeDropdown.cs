using System;
using NaughtyAttributes;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BlendShapeObj 
{
    [BlendShapeDropdown("renderer")]
    [AllowNesting]
    public string blendShape;
    public SkinnedMeshRenderer renderer;

    public void SetBlendshapeWeight(float weight)
    {
        int index = renderer.sharedMesh.GetBlendShapeIndex(blendShape);
        if (index == -1)
        {
            Debug.LogWarning($"Blendshape '{blendShape}' not found in the mesh.");
            return;
        }
        renderer.SetBlendShapeWeight(index, Mathf.Clamp(weight, 0f, 100f));
    }

}

public class BlendShapeDropdownAttribute : PropertyAttribute
{
    public string TargetFieldName;
    public BlendShapeDropdownAttribute(string targetFieldName)
    {
        TargetFieldName = targetFieldName;
    }
}

#if UNITY_EDITOR
[CustomPropertyDrawer(typeof(BlendShapeDropdownAttribute))]
public class BlendShapeDropdownDrawer : PropertyDrawer
{
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        var blendshapeAttribute = attribute as BlendShapeDropdownAttribute;
        int lastDot = property.propertyPath.LastIndexOf('.');
        string targetPath = property.propertyPath.Substring(0, lastDot + 1) + blendshapeAttribute.TargetFieldName;
        var targetProperty = property.serializedObject.FindProperty(targetPath);
       
        // Access your target property         
        var targetObject = targetProperty.objectReferenceValue as SkinnedMeshRenderer;

        if (targetObject == null)
        {
            EditorGUI.PropertyField(position, property, label);
            EditorGUI.LabelField(position, "Target object is null or not a SkinnedMeshRenderer.");
            return;
        }
        Mesh mesh = targetObject.sharedMesh; if (mesh == null)
        {
            EditorGUI.PropertyField(position, property, label);
            EditorGUI.LabelField(position, "Mesh is null"); return;
        }

        // Get blendshape names
        int blendShapeCount = mesh.blendShapeCount;
        string[] blendShapeNames = new string[blendShapeCount];
        for (int i = 0; i < blendShapeCount; i++)
        {
            blendShapeNames[i] = mesh.GetBlendShapeName(i);
        }

        // Find the index of the currently selected blendshape
        int currentIndex = Array.IndexOf(blendShapeNames, property.stringValue); currentIndex = Mathf.Max(0, currentIndex);

        // Draw the dropdown
        int newIndex = EditorGUI.Popup(position, label.text, currentIndex, blendShapeNames);
        if (newIndex != currentIndex)
        {
            property.stringValue = blendShapeNames[newIndex];
        }
    }
}
#endif
