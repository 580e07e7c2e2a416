/*
 * Keeps a bounds override for the MeshRenderer and applies it in Start. SetBounds stores the
 * centre relative to the object's position and clears isGlobal. GetBounds adds the position back
 * once and sets the flag, so repeat calls don't shift it again.
 */
using UnityEngine;
using NaughtyAttributes;

public class EditedMeshrendererBounds : MonoBehaviour
{
    [SerializeField, InfoBox("This bool should only manually be changed if and only if you have copied the component and the isglobal flag is inverted", EInfoBoxType.Error)] private bool isGlobal = true;
    [DisableIf("isGlobal")] public Bounds bounds;

    private void Start()
    {
        GetComponent<MeshRenderer>().bounds = GetBounds();
    }

    public void SetBounds(Bounds newBounds)
    {
        bounds = newBounds;
        // Example: with the object at (10,0,0), a centre of (12,0,0) is stored as (2,0,0), and
        // GetBounds returns (12,0,0).
        bounds.center -= transform.position;
        isGlobal = false;
    }
    
    public Bounds GetBounds()
    {
        if (!isGlobal)
        {
            bounds.center += transform.position;
            isGlobal = true;
        }
        return bounds;
        
    }
    public void SynchBounds()
    {
        // Copies the renderer's bounds only while the field is still all zero.
        if (bounds.size == Vector3.zero && bounds.center == Vector3.zero)
            bounds = GetComponent<MeshRenderer>().bounds;
    }
}
