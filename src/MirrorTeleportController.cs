/*
 * Mirrors the player across the plane at the relative teleport object's x. Teleport, which is also
 * an inspector button, flips the camera direction and moves the player to the reflected x, keeping
 * y and z. FlipObjects negates the x scale of each listed object, and EnableMushroomEffect
 * triggers the mushroom shader effect with fixed arguments. Gizmos draw a predicted position
 * linked to the live player. All player access goes through the PlayerData.instace singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class MirrorTeleportController : MonoBehaviour
{
    [SerializeField] private GameObject relativeTeleportObj;
    
    [SerializeField] private Portal portal;
    
    [SerializeField] private List<GameObject> objectsToFlip;
    
    public Color color = Color.white;

    [Button("Teleport", EButtonEnableMode.Always)]
    public void Teleport()
    {
        TeleporotLogic();
    }
    public void TeleporotLogic()
    {
        Vector3 playerPos = PlayerData.instace.playerTransform.position;
        Vector3 animationPos = relativeTeleportObj.transform.position;
        // Mirror the player's forward direction
        Vector3 portalNormal = transform.forward;
        Vector3 playerCameraForward = PlayerData.instace.playerCameraTransform.forward;
        // portalNormal cancels across these two lines, so playerCameraPosInPlane equals the camera
        // forward, and negating x then reflects it.
        Vector3 playerCameraForwardProjection = portalNormal - playerCameraForward;
        Vector3 playerCameraPosInPlane = portalNormal - playerCameraForwardProjection;
        playerCameraPosInPlane.x = -playerCameraPosInPlane.x;
        
        //set player forward to be the projected vector from the camera
        PlayerData.instace.playerController.SetCameraForward(-playerCameraPosInPlane);
        
        //mirroring positions
        float distanceFromAnimation = playerPos.x - animationPos.x;
        
        Vector3 mirroredPosition = playerPos;
        // Reflection about the relative object's x: a player x of 5 and an object x of 2 give a
        // distance of 3 and a new x of -1.
        mirroredPosition.x = animationPos.x - distanceFromAnimation;

            
        
        
        PlayerData.instace.playerController.TeleportToPointInstant(mirroredPosition);
    }

    public void FlipObjects()
    {
        foreach (GameObject gameObject in objectsToFlip)
        {
            // Only the sign of x flips, so a second call restores the original scale.
            gameObject.transform.localScale =
                new Vector3(-gameObject.transform.localScale.x, gameObject.transform.localScale.y,
                    gameObject.transform.localScale.z);
        }
    }

    public void EnableMushroomEffect()
    {
        MushroomShaderManager.instance.EnableEffect(1.5f, 2f);
    }

    private void OnDrawGizmos()
    {
        // These guards keep the gizmo from throwing in the editor while PlayerData or its
        // transform is absent.
        if (PlayerData.instace == null)
            return;
        
        if (PlayerData.instace.playerTransform == null)
            return;
        
        Vector3 playerToAnimation = PlayerData.instace.playerTransform.position - relativeTeleportObj.transform.position;
        
        // Offsets the point from the object by twice the player's x distance, on the opposite
        // side. An object at x 2 and a player at x 5 give x -4.
        Vector3 predictedPosition = relativeTeleportObj.transform.position - new Vector3(playerToAnimation.x * 2, 0, 0);

        Gizmos.color = color;
        Gizmos.DrawCube(predictedPosition, Vector3.one * 0.25f);
        Gizmos.DrawLine(predictedPosition, PlayerData.instace.playerTransform.position);
    }
}
