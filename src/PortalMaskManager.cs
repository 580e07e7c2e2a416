using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static state outlives any single scene; ClearPortals empties the list and hides the camera. Only
/// one mask camera is held, so each Initialize call replaces the previous one.
/// </summary>
public static class PortalMaskManager
{
    // List of all active portals
    private static List<PortalData> portals = new List<PortalData>();
    private static GameObject maskCameraObject; // The shared mask camera object
    private static bool isInitialized = false;

    // Structure to store compact portal data
    [System.Serializable]
    public struct PortalData
    {
        public Transform portalTransform; // The portal's Transform
        /// <summary>
        /// Squared so UpdateMaskCamera can compare against sqrMagnitude without a square root; a
        /// max distance of 20 is stored as 400.
        /// </summary>
        public float maxRenderDistanceSquared; // Precomputed squared distance threshold

        // Property to directly access the portal's position
        public Vector3 Position => portalTransform != null ? portalTransform.position : Vector3.zero;

        // Constructor to initialize the struct
        public PortalData(Transform transform, float maxDistance)
        {
            portalTransform = transform;
            maxRenderDistanceSquared = maxDistance * maxDistance;
        }
    }

    // Initialize the manager with the mask camera object
    public static void Initialize(GameObject maskCamObject)
    {
        maskCameraObject = maskCamObject; // Assign the shared mask camera object
        isInitialized = true;

        // Ensure the mask camera is initially disabled
        if (maskCameraObject != null)
        {
            maskCameraObject.SetActive(false);
        }
    }

    // Add a portal to the list using its Transform
    public static void AddPortal(Transform portalTransform, float maxRenderDistance)
    {
        // Duplicates are not checked, so a Transform added twice needs two RemovePortal calls.
        portals.Add(new PortalData(portalTransform, maxRenderDistance)); // Create a new PortalData and add it to the list
    }

    // Remove a portal from the list using its Transform
    public static void RemovePortal(Transform portalTransform)
    {
        // Removes only the last matching entry.
        for (int i = portals.Count - 1; i >= 0; i--) // Iterate backward for safe removal
        {
            if (portals[i].portalTransform == portalTransform) // Compare Transform references
            {
                portals.RemoveAt(i); // Remove the portal from the list
                return; // Exit after removal
            }
        }
    }

    // Update the mask camera's active state based on portal distances
    public static void UpdateMaskCamera()
    {
        // Initialize sets the flag even for a null camera; this null check covers that case.
        if (!isInitialized || maskCameraObject == null) return;

        Vector3 cameraPosition = maskCameraObject.transform.position;

        // Distance is measured from the mask camera itself. Unity's == reports destroyed
        // Transforms as null, so dead portals are pruned below, and walking backward keeps indices
        // valid after RemoveAt. The loop stops at the first portal in range, so dead entries at
        // lower indices wait for a later call.
        bool shouldBeActive = false;

        // Iterate backward through the portals list
        for (int i = portals.Count - 1; i >= 0; i--)
        {
            // Check if the portalTransform is null (indicating the portal was destroyed)
            if (portals[i].portalTransform == null)
            {
                portals.RemoveAt(i); // Remove the portal entry from the list
                continue; // Skip to the next iteration
            }

            // Calculate squared distance between camera and portal
            float sqrDistance = (portals[i].Position - cameraPosition).sqrMagnitude;

            // If within range, mark the camera as active
            if (sqrDistance <= portals[i].maxRenderDistanceSquared)
            {
                shouldBeActive = true;
                break; // Stop checking as soon as one valid portal is found
            }
        }

        // Enable or disable the mask camera based on conditions
        if (maskCameraObject.activeSelf != shouldBeActive)
        {
            maskCameraObject.SetActive(shouldBeActive);
        }
    }


    // Clear all portals and disable the mask camera
    public static void ClearPortals()
    {
        portals.Clear(); // Remove all portals from the list
        if (maskCameraObject != null)
        {
            maskCameraObject.SetActive(false); // Disable the mask camera
        }
    }

    // Debugging method to get the current count of portals
    public static int GetPortalCount()
    {
        return portals.Count;
    }

    // Method to force set the mask camera enabled state
    public static void ForceSetMaskCamera(bool enabled)
    {
        // The next UpdateMaskCamera call sets the state again if the portal distances call for a
        // different one.
        if (maskCameraObject != null)
        {
            maskCameraObject.SetActive(enabled); // Directly set the camera active state
        }
    }
}
