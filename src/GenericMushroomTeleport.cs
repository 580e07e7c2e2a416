/*
 * Moves the player to teleportPoint after a delay, optionally freezing movement and rotation for a
 * separately timed span. In relative mode, the player's offset from this object is rotated by the
 * rotation between this object and teleportPoint, and so is the camera forward when
 * setCameraForward is on. The player thus keeps the same pose relative to the new point.
 * onTeleport fires right after the move, before the camera is turned.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericMushroomTeleport : MonoBehaviour
{
    [SerializeField]
    private Transform teleportPoint;
    [SerializeField]
    private float delayToTeleport;
    [SerializeField]
    private bool useRelativeTeleport, setCameraForward;
    [SerializeField]
    private bool freezePlayer;
    [ShowIf(nameof(freezePlayer))]
    [SerializeField]
    private float freezePlayerTime = 1f;

    [SerializeField]
    private UnityEvent onTeleport = new UnityEvent();


    [Button("Teleport", EButtonEnableMode.Playmode)]
    public void Teleport()
    {
        StartCoroutine(TeleportEffect());
    }

    private void UnfreezePlayer()
    {
        PlayerData.instace.canMove = true;
        PlayerData.instace.canRotate = true;
    }
    private IEnumerator TeleportEffect()
    {
        if (freezePlayer)
        {
            PlayerData.instace.canMove = false;
            PlayerData.instace.canRotate = false;
            // The unfreeze is timed independently of delayToTeleport, so a freeze shorter than the
            // delay releases the player before the teleport happens.
            Invoke(nameof(UnfreezePlayer), freezePlayerTime);
        }
        yield return new WaitForSeconds(delayToTeleport);
        // Read after the delay, so this is the direction the player faces at the moment of
        // teleport.
        Vector3 cameraForward = PlayerData.instace.playerCameraTransform.forward;
        Vector3 newTeleportPos;
        if (useRelativeTeleport)
        {
            // Example: if teleportPoint is turned 90° about Y relative to this object, a player
            // standing 2 units along this object's forward lands 2 units along teleportPoint's
            // forward.
            Vector3 relativePosition = PlayerData.instace.playerTransform.position - transform.position;

            // Rotate the relative position according to the relative angle between this GameObject and the new point
            Vector3 newRelativePosition = (teleportPoint.rotation * Quaternion.Inverse(transform.rotation)) * relativePosition;

            // Calculate the new teleport position based on the new relative position and the position of the new point
            newTeleportPos = teleportPoint.position + newRelativePosition;
        }
        else
        {
            newTeleportPos = teleportPoint.position;
        }
        PlayerData.instace.playerController.TeleportToPointInstant(newTeleportPos);
        onTeleport?.Invoke();
        if (setCameraForward)
        {
            Vector3 rotatedForward = teleportPoint.rotation * Quaternion.Inverse(transform.rotation) * cameraForward;
            PlayerData.instace.playerController.SetCameraForward(rotatedForward, true);
        }
    }
}
