/*
 * Instantly moves the player to a point on Teleport, unless teleporting has been switched off
 * through ToggleCanTeleport.
 */
using UnityEngine;

public class TeleportEvent : MonoBehaviour
{
    [SerializeField]
    private Transform teleportPoint;

    [SerializeField]
    private bool canTeleport = true;
    public void Teleport()
    {
        if (!canTeleport) return;
        // Reads the point's position at call time, so a moving point is followed.
        PlayerData.instace.playerController.TeleportToPointInstant(teleportPoint.position);
    }

    public void ToggleCanTeleport()
    {
        canTeleport = !canTeleport;
    }
}
