/*
 * Waits three frames after Start begins, then places the player at this object's position facing
 * its forward direction; Update is empty and does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugForcePlayerPosAndRotation : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return null;
        yield return null;
        yield return null;
        PlayerData.instace.playerController.TeleportToPointInstant(gameObject.transform.position);
        PlayerData.instace.playerController.SetCameraForward(gameObject.transform.forward);
        yield break;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
