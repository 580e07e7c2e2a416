/*
 * Sets player movement and camera coupling from one flag. True lets both move; false decouples the
 * camera and stops movement.
 */
using UnityEngine;

public class PlayerCameraCanMoveAction : MonoBehaviour
{
    public void SetPlayerCameraCanMove(bool canMoveCamera)
    {
        PlayerData.instace.cameraDecoupled = !canMoveCamera;
        PlayerData.instace.canMove = canMoveCamera;
    }
}
