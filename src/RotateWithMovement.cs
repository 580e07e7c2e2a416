/*
 * Turns the object to face the horizontal direction it moved since the last frame, ignoring
 * vertical motion and moves below a threshold.
 */
using UnityEngine;

public class RotateWithMovement : MonoBehaviour
{
    [Tooltip("How quickly the object rotates to face its movement direction.")]
    public float turnSpeed = 10f;
    [Tooltip("Minimum movement before updating rotation.")]
    public float movementThreshold = 0.01f;

    private Vector3 lastPosition;
    private Vector3 currentDirection = Vector3.forward;

    void Start() => lastPosition = transform.position;

    void Update() {
        Vector3 delta = transform.position - lastPosition;
        Vector3 movement = new Vector3(delta.x, 0, delta.z);

        // Compares squared lengths: a threshold of 0.01 means a squared distance of 0.0001.
        if (movement.sqrMagnitude > movementThreshold * movementThreshold)
        {
            Vector3 targetDir = movement.normalized;
            // At turnSpeed 10 and a 0.016-second frame, the direction moves 16 percent of the way
            // toward the target each frame.
            currentDirection = Vector3.Slerp(currentDirection, targetDir, turnSpeed * Time.deltaTime);
            transform.rotation = Quaternion.LookRotation(currentDirection, Vector3.up);
        }

        // Updated every frame, even without turning, so the delta is always one frame's movement.
        lastPosition = transform.position;
    }
}
