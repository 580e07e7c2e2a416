using UnityEngine;

public class BillboardHalo : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns the forward axis toward the player camera each frame.
        transform.LookAt(PlayerData.instace.playerCameraTransform);
    }
}
