using UnityEngine;

public class PortalMaskController : MonoBehaviour
{
    [Header("Camera References")]
    public GameObject maskCameraObject; // Assign the mask camera object in the Inspector

    [Header("Update Settings")]
    public bool useFixedUpdate = false; // Whether to use FixedUpdate for updating the mask camera

    /// <summary>
    /// Portals registered before this Start are kept; only the camera reference is set here.
    /// </summary>
    private void Start()
    {
        // Initialize the manager
        PortalMaskManager.Initialize(maskCameraObject);
    }

    // Update each frame if not using FixedUpdate
    private void Update()
    {
        // Exactly one of Update and FixedUpdate drives the manager, depending on useFixedUpdate.
        if (!useFixedUpdate)
        {
            PortalMaskManager.UpdateMaskCamera();
        }
    }

    // Update in FixedUpdate if enabled
    private void FixedUpdate()
    {
        if (useFixedUpdate)
        {
            PortalMaskManager.UpdateMaskCamera();
        }
    }
}
