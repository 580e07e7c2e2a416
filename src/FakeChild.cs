/*
 * Keeps this object on the player's position and turns it only by how the player's down direction
 * changes, so it keeps its own heading while tilting with gravity; Child and Unchild attach or
 * detach a chosen object so it rides along.
 */
using UnityEngine;

public class FakeChild : MonoBehaviour
{
    public GameObject childObject;
    private Quaternion currentRotation;
    private Vector3 lastGravityDirection;
    private bool initialized = false;

    private void Start()
    {
        currentRotation = transform.rotation;

        if (PlayerController.Instance != null)
        {
            lastGravityDirection = PlayerController.Instance.Gravity.normalized;
        }

        initialized = true;
    }

    private void LateUpdate()
    {
        if (PlayerData.instace?.playerTransform == null || PlayerController.Instance == null) return;

        Vector3 playerPosition = PlayerData.instace.playerTransform.position;

        transform.position = playerPosition;

        Vector3 currentGravityDir = -PlayerData.instace.playerTransform.up.normalized;

        if (currentGravityDir.magnitude > 0.001f && initialized)
        {
            // Applying only the change since last frame to the stored rotation means a gravity
            // flip re-orients the object without snapping it to the player's full rotation.
            Quaternion gravityChange = Quaternion.FromToRotation(lastGravityDirection, currentGravityDir);
            currentRotation = gravityChange * currentRotation;

            transform.rotation = currentRotation;

            lastGravityDirection = currentGravityDir;
        }
    }

    public void Unchild()
    {
        childObject.transform.parent = null;
    }

    public void Child()
    {
        childObject.transform.parent = transform;
    }
}
