using UnityEngine;

/// <summary>
/// Snapshot of local position, local rotation and local (not lossy) scale, refreshed only by
/// UpdateLastTransform.
/// </summary>
public class RecursiveSpaceSyncedTransform : MonoBehaviour
{ 
    [HideInInspector] public Transform originalTransform;
    [HideInInspector] public Vector3 lastPosition;
    [HideInInspector] public Quaternion lastRotation;
    [HideInInspector] public Vector3 lastScale;
    [HideInInspector] public bool isOriginal;
    // Track active state to handle enable/disable events
    [HideInInspector] public bool previousActiveState = true;
    
    // Update the last transform values
    public void UpdateLastTransform()
    {
        lastPosition = transform.localPosition;
        lastRotation = transform.localRotation;
        lastScale = transform.localScale;
    }

    private void OnDestroy()
    {
        if (isOriginal)
        {
            // Only originals notify, and they notify every RecursiveSpace in the scene.
            // FindObjectsOfType skips inactive objects.
            RecursiveSpace[] allSpaces = FindObjectsOfType<RecursiveSpace>();
            foreach (var space in allSpaces)
            {
                // notify them that this original doesn't exist anymore
                space.HandleOriginalDestroyed(this);
            }
        }
    }
}
