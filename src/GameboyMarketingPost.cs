/*
 * Moves the player's camera in front of a screen plane and swaps two textures into a UI material
 * once the player interacts. Start clones the RawImage's material, so the SetTexture calls in
 * InteractWithGameboy change this copy rather than a material other images may share.
 * InteractWithGameboy raises a flag that Update checks every frame. While it is set, ForceLookCam
 * eases the camera to a point in front of the plane, at the distance CalculateDistanceToFitPlane
 * returns, and turns it to face the plane.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameboyMarketingPost : MonoBehaviour
{
    [SerializeField] private AcidTrip acidTrip;
    [SerializeField] private RawImage rawImageWithCamMat;
    [SerializeField] private Texture primaryTexture;
    [SerializeField] private Texture secondaryTexture;
    [SerializeField] private GameObject gameboyScreenPlane;
    [SerializeField] private GameObject playerCam;
    [SerializeField] private Camera playerCamera;
    [SerializeField] private float timeUntilZoom = 2.0f;
    private bool forcePlayerToLookAtPlane;

    void Start()
    {
        rawImageWithCamMat.material = new Material(rawImageWithCamMat.material);
    }

    void Update()
    {
        if (forcePlayerToLookAtPlane)
        {
            ForceLookCam();
        }
    }

    private void ForceLookCam()
    {
        // The plane's local -Y is taken as the viewing direction, so the target sits that distance
        // out along +Y from the plane's center and looks back down at it.
        Vector3 normalDirection = -gameboyScreenPlane.transform.up;
        Vector3 targetPosition = gameboyScreenPlane.transform.position - (normalDirection * CalculateDistanceToFitPlane());
        // A Lerp factor of 2*deltaTime closes about that fraction of the remaining gap each frame,
        // about 3.3% at 60 fps, so the camera glides in rather than snapping.
        playerCam.transform.position = Vector3.Lerp(playerCam.transform.position, targetPosition, 2.0f * Time.deltaTime);

        Quaternion targetRotation = Quaternion.LookRotation(normalDirection);
        playerCam.transform.rotation = Quaternion.Slerp(playerCam.transform.rotation, targetRotation, 5f * Time.deltaTime);
    }
    
    public void InteractWithGameboy()
    {
        PlayerData.instace.cameraDecoupled = true;
        acidTrip.changeSmoothly = false;
        rawImageWithCamMat.material.SetTexture("_Primary", primaryTexture);
        rawImageWithCamMat.material.SetTexture("_Secondary", secondaryTexture);
        forcePlayerToLookAtPlane = true;
    }
    
    /// <summary>
    /// Solves size = 2*d*tan(fov/2) for d on each axis, using the aspect ratio to turn vertical FOV
    /// into horizontal coverage, and keeps the larger d so both dimensions fit. For FOV 60°, aspect
    /// 16/9 and a 2 by 1 plane, width needs 2/(1.155*1.778)≈0.97 and height needs 1/1.155≈0.87, so
    /// it returns 0.97. The bounds are a world-space box, so a rotated plane is measured along
    /// world X and Y.
    /// </summary>
    private float CalculateDistanceToFitPlane()
    {
        Vector3 planeSize = gameboyScreenPlane.GetComponent<Renderer>().bounds.size;
        float verticalFOV = playerCamera.fieldOfView * Mathf.Deg2Rad;
        float aspectRatio = playerCamera.aspect;

        float distanceForWidth = planeSize.x / (2 * Mathf.Tan(verticalFOV / 2) * aspectRatio);
        float distanceForHeight = planeSize.y / (2 * Mathf.Tan(verticalFOV / 2)); 

        return Mathf.Max(distanceForHeight, distanceForWidth);
    }
}
