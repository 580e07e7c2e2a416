/*
 * Instantly moves the player, either to a fixed vector or to a Transform's position, and turns the
 * camera to match. In vector mode the camera turns only when forward is nonzero; in Transform mode
 * it always takes TeleportPoint.forward.
 */
using NaughtyAttributes;
using UnityEngine;

public class TeleportPlayerAction : MonoBehaviour
{
    [HideIf("setOwnPositionValue")]
    public Transform TeleportPoint;

    public bool setForward;

    public bool setOwnPositionValue;

    [ShowIf("setOwnPositionValue")]
    public Vector3 teleportVector;
    /// <summary>
    /// Hidden in the inspector, so it can only be set from code; the zero default leaves the camera
    /// unchanged.
    /// </summary>
    [HideInInspector]
    public Vector3 forward;

    public void Teleport(){
        if(setOwnPositionValue){
            PlayerController.Instance.TeleportToPointInstant(teleportVector);
            
            if(forward != Vector3.zero){
                MainCameraMover.instance.SetCameraForward(forward);
            }

        }else
        if(TeleportPoint != null){
            // Does nothing if TeleportPoint is null while vector mode is off.
            PlayerController.Instance.TeleportToPointInstant(TeleportPoint.position);
            MainCameraMover.instance.SetCameraForward(TeleportPoint.forward);
        }
    }
}
