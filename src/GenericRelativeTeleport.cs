/*
 * Teleports the player when TeleportPlayer is called. With no RelativeTeleportTransform assigned,
 * it shifts the player by a fixed vector. Otherwise it keeps the player's offset from this object
 * and applies that offset at the target transform, optionally turning both the offset and the
 * camera by the rotation between the two transforms. Velocity can be reset before the move, and
 * onTeleport fires after it.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class GenericRelativeTeleport : MonoBehaviour
{
    [SerializeField] UnityEvent onTeleport;

    [SerializeField] bool rotateForward;
    [SerializeField] bool resetVelocityOnTeleport;

    [Header("For Transform based Relative Teleportation")]
    public Transform RelativeTeleportTransform;

    [Header("For Position based Relative Teleportation")]
    [EnableIf(nameof(useVector3))]
    [SerializeField] Vector3 RelativeTeleportDistance = Vector3.zero;

    /// <summary>
    /// The vector field can be edited in the inspector, and is used, only while no target transform
    /// is assigned.
    /// </summary>
    bool useVector3 => RelativeTeleportTransform == null;

    public void TeleportPlayer()
    {
        if (useVector3)
        {
            Debug.Log("Teleporting Player Using Position...");


            if (resetVelocityOnTeleport) PlayerController.Instance.ResetVelocity();
            // The player moves by half of RelativeTeleportDistance. For example, (0, 0, 10) moves
            // the player 5 units along z.
            PlayerData.instace.playerController.TeleportToPointInstant(PlayerData.instace.playerTransform.position + RelativeTeleportDistance / 2);

            onTeleport?.Invoke();
        }
        else
        {
            Debug.Log("Teleporting Player Using Transform...");

            Debug.Log(PlayerData.instace.playerTransform.position - transform.position);

            // Rotation that turns this object's orientation into the target's. For example, if the
            // target faces 90 degrees further around y, a point one unit in front of this object
            // lands one unit in front of the target.
            Quaternion deltaRotation = RelativeTeleportTransform.rotation * Quaternion.Inverse(transform.rotation);

            var playerPosRelative = PlayerData.instace.playerTransform.position - transform.position;

            if (rotateForward) playerPosRelative = deltaRotation * playerPosRelative;

            // Without rotateForward, the world-space offset is copied unchanged, so a player 2
            // units east of this object ends up 2 units east of the target.
            Vector3 newPosition = RelativeTeleportTransform.position + playerPosRelative;

            if (resetVelocityOnTeleport) PlayerController.Instance.ResetVelocity();
            PlayerData.instace.playerController.TeleportToPointInstant(newPosition);

            onTeleport?.Invoke();

            // The camera turns by the same rotation, so the view keeps the same direction relative
            // to the target that it had relative to this object.
            if (rotateForward)
            {
                Vector3 currentCameraForward = MainCameraMover.instance.getCamera.transform.forward;

                Vector3 rotatedCameraForward = deltaRotation * currentCameraForward;

                MainCameraMover.instance.SetCameraForward(rotatedCameraForward);
            }
        }
    }

    private void OnDrawGizmos()
    {
    }
}
