/*
 * Respawns the player through RespawnManager whenever its y falls below DeathFloor, but only after
 * the player has once been seen above it.
 */
using UnityEngine;

public class OutOfBoundsChecker : MonoBehaviour
{
    public float DeathFloor = -500;
    public bool hasReturned = false;

    private void Update()
    {
        // Latches once, so a player that starts below the floor is not respawned until it has
        // risen above it.
        if (!hasReturned && PlayerData.instace != null && PlayerData.instace.playerTransform != null && PlayerData.instace.playerTransform.position.y > DeathFloor)
        {
            hasReturned = true;
        }
        if (PlayerData.instace==null||PlayerData.instace.playerTransform == null || hasReturned == false)
            return;
        if (PlayerData.instace.playerTransform.position.y <DeathFloor)
        {
            Debug.LogError("Player is out of bound respawning...");
            RespawnManager.Instance.RespawnAtCurrent();
        }


    }
}
