/*
 * Static storage for a pending respawn pose, which the next Update of an instance copies onto its
 * teleport point once.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

public class RespawnTeleportAdjuster : MonoBehaviour
{
    [ShowNonSerializedField]
    static Vector3 position;
    static Quaternion rotation;
    [ShowNonSerializedField]
    static bool hasUpdatedPosition;
    public GameObject teleportPoint;

    // Update is called once per frame
    void Update()
    {
        // The flag is static, so with several instances only the first one to update applies the
        // pose.
        if (hasUpdatedPosition) return;
        
        teleportPoint.transform.position = position;
        teleportPoint.transform.rotation = rotation;
        hasUpdatedPosition = true;
    }

    public static void SetNewTransform(Vector3 newPos, Vector3 newRot)
    {
        position = newPos;
        // Only yaw is kept, shifted by 90 degrees, with a fixed -90 roll: newRot.y of 30 gives
        // Euler(0, 120, -90).
        rotation = Quaternion.Euler(new Vector3(0f, newRot.y + 90f, -90f));
        hasUpdatedPosition = false;
    }
}
