/*
 * Runs a scaled-down skybox scene seen through its own cameras. Each frame, the skybox camera
 * copies the player camera's rotation and field of view and is placed at the player position,
 * shifted by worldOriginOffset, shrunk by scale and measured from this object. A second skybox
 * camera follows the current portal's camera while a portal is set, and is switched off otherwise.
 * Start gives both skybox cameras a lower depth than the player camera, so they render first. The
 * gizmos draw the skybox box and its full-size footprint.
 */
using DG.Tweening;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PhysicalSkybox : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Later instances leave it as it is.
    /// </summary>
    public static PhysicalSkybox Instance { get; private set; }

    [SerializeField] Camera skyboxCamera;
    [SerializeField] Camera skyboxPortalCamera;
    /// <summary>
    /// Skybox units per world unit. At 0.1, moving 10 units in the world moves the skybox camera 1
    /// unit.
    /// </summary>
    [SerializeField] float scale = 0.1f;
    [SerializeField] Vector3 worldOriginOffset = Vector3.zero;
    [SerializeField] bool enableVisualization;
    [SerializeField] Vector3 boxCenter = Vector3.zero;
    [SerializeField] Vector3 boxSize = Vector3.one;

    [HideInInspector] public Portal currentPortal;

    Transform playerCamera;
    Camera playerCameraComponent;

    Vector3 skyboxOrigin;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        // PlayerData must already hold the player camera when this Start runs.
        playerCamera = PlayerData.instace.playerCameraTransform;
        playerCameraComponent = playerCamera?.GetComponent<Camera>();

        skyboxOrigin = transform.position;

        // One below the player camera, so the skybox draws first and the player's view draws over
        // it. The portal skybox camera sits five lower still.
        skyboxCamera.depth = playerCameraComponent.depth - 1f;
        skyboxPortalCamera.depth = playerCameraComponent.depth - 6f;
    }

    void LateUpdate()
    {
        // While the player camera object is inactive, the noclip debug camera drives the skybox
        // instead.
        UpdateSkyboxCamera(playerCamera.gameObject.activeSelf? playerCameraComponent : DebugGame.Instance.NoclipCamera);

        if(currentPortal == null && skyboxPortalCamera.gameObject.activeSelf)
        {
            skyboxPortalCamera.gameObject.SetActive(false);
        }
        else if (currentPortal != null && !skyboxPortalCamera.gameObject.activeSelf)
        {
            skyboxPortalCamera.gameObject.SetActive(true);
        }

        // Checked after the toggling above, so the portal skybox camera is updated only in frames
        // where a portal is set.
        if (skyboxPortalCamera.gameObject.activeSelf)
        {
            UpdateSkyboxCamera(currentPortal.portalCamera, true);
        }
    }

    public void UpdateSkyboxCamera(Camera targetCamera, bool isPortal = false)
    {
        if (targetCamera == null) return;

        if (skyboxCamera == null)
            Debug.Log("Skyboxcamera has not been assigned", this);

        if(skyboxPortalCamera == null)
            Debug.Log("SkyboxPortalCamera has not been assigned", this);

        Camera skyboxCam = isPortal ? skyboxPortalCamera : skyboxCamera;
        Transform targetTransform = targetCamera.transform;

        skyboxCam.fieldOfView = targetCamera.fieldOfView;
        skyboxCam.transform.rotation = targetCamera.transform.rotation;
        // For example, with scale 0.1, offset zero, skybox origin (1000, 0, 0) and the camera at
        // (50, 10, 0), the skybox camera lands at (1005, 1, 0).
        skyboxCam.transform.position = ((targetCamera.transform.position - worldOriginOffset) * scale) + skyboxOrigin;
    }

    private void OnDrawGizmos()
    {
        if (!enableVisualization) { return; }

        Gizmos.color = Color.blue;
        Gizmos.matrix = Matrix4x4.TRS(transform.position, Quaternion.identity, Vector3.one);
        Gizmos.DrawWireCube(boxCenter, boxSize);

        // Gizmos can draw in edit mode before Start has run, so the player camera is looked up
        // here, and drawing stops if it is not available yet.
        if(playerCamera == null)
        {
            playerCamera = PlayerData.instace?.playerCameraTransform;
            if (playerCamera == null) { return; }
        }

        // Calculate world space position of the box
        Vector3 centerPosition = transform.position + boxCenter;

        // Adjust for WorldOriginOffset and Scale
        Vector3 scaledCenter = worldOriginOffset + (centerPosition - transform.position) / scale;

        // Scale the box size
        Vector3 scaledBoxSize = boxSize / scale;

        // Draw the transformed box
        Gizmos.color = Color.red;
        Gizmos.matrix = Matrix4x4.identity; // Reset Matrix to avoid nested transformations
        Gizmos.DrawWireCube(scaledCenter, scaledBoxSize);

        // Draw the world origin offset
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, worldOriginOffset);

        // Optional: Draw an additional marker at WorldOriginOffset
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(worldOriginOffset, 0.1f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.02f);
    }
}
