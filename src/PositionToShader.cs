/*
 * Each frame copies this object's local position, not its world position, into a vector property
 * of the assigned renderer's material.
 */
using UnityEngine;

public class PositionToShader : MonoBehaviour
{
    [ShaderPropertyDropdown("renderObj", typeof(Vector3))]
    [SerializeField] private string parameter;
    [SerializeField] private Renderer renderObj;

    void Update()
    {
        if (renderObj == null)
        {
            Debug.Log("PositionToShader does not have a renderobj", this);
            return;
        }
        // A missing property disables the component, so this error logs once; a missing renderer
        // only logs and is checked again every frame.
        if (renderObj.material == null || !renderObj.material.HasProperty(parameter))
        {
            Debug.LogError("Couldn't find property", this);
            enabled = false;
            return;
        }
        
        renderObj.material.SetVector(parameter ,transform.localPosition);
    }
}
