/*
 * Circles this object around target each frame and keeps it facing the target. The circle uses the
 * given radius and sits heightOffset above the target, and the object turns rotationSpeed degrees
 * per second. While player data exists, it also disables the player's camera movement on every
 * frame.
 */
using UnityEngine;

public class DevForceCameraRotateAroundObject : MonoBehaviour
{
    public Transform target; // Assign the object to rotate around
    public float heightOffset;
    public float rotationSpeed = 50f;
    public float radius = 5f;
    private float angle;
    private void Update()
    {
        if (PlayerData.instace != null)
        {
            PlayerData.instace.playerController.DisableCameraMovement();
        }
        if (target != null)
        {
            float rotationAmount = rotationSpeed * Time.deltaTime;
            // The angle is in degrees and is only ever added to. At the default 50 degrees per
            // second and 60 frames per second, each frame adds about 0.83 degrees.
            angle += rotationAmount;
            Vector3 position = new Vector3(
                target.position.x + Mathf.Cos(angle * Mathf.Deg2Rad) * radius,
                target.position.y + heightOffset,
                target.position.z + Mathf.Sin(angle * Mathf.Deg2Rad) * radius
            );

            transform.position = position;
            transform.LookAt(target);
        }
    }
}
