/*
 * Keeps this object at the player's position, or the player camera's, plus an offset, and can also
 * copy that target's rotation. References come from PlayerData in Start and are fetched again
 * whenever they are null. When the chosen target is still null, the frame is skipped.
 */
using UnityEngine;

public class AttachTransformToPlayer : MonoBehaviour
{
    [Header("Attachment Settings")]
    [SerializeField] private Vector3 offset = Vector3.zero;
    [SerializeField] private bool rotatesWithPlayer;
    [SerializeField] private bool useCameraTransform;

    private Transform playerTransform;
    private Transform playerCameraTransform;

    private void Start()
    {
        CachePlayerReferences();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the position follows the target's movement from the
    /// same frame.
    /// </summary>
    private void LateUpdate()
    {
        Transform targetTransform = GetTargetTransform();

        if (targetTransform == null)
        {
            return;
        }

        UpdatePosition(targetTransform);

        if (rotatesWithPlayer)
        {
            UpdateRotation(targetTransform);
        }
    }

    private void CachePlayerReferences()
    {
        playerTransform = PlayerData.instace.playerTransform;
        playerCameraTransform = PlayerData.instace.playerCameraTransform;
    }

    private Transform GetTargetTransform()
    {
        if (useCameraTransform)
        {
            if (playerCameraTransform == null)
            {
                // Fetched again here in case the camera did not exist yet when Start ran.
                playerCameraTransform = PlayerData.instace.playerCameraTransform;
            }

            return playerCameraTransform;
        }

        if (playerTransform == null)
        {
            playerTransform = PlayerData.instace.playerTransform;
        }

        return playerTransform;
    }

    private void UpdatePosition(Transform targetTransform)
    {
        if (rotatesWithPlayer)
        {
            // When rotating, the offset is in the target's local space, so (0, 0, 1) stays one
            // unit in front of it. Otherwise the offset is in world space.
            transform.position = targetTransform.position + targetTransform.TransformDirection(offset);
        }
        else
        {
            transform.position = targetTransform.position + offset;
        }
    }

    private void UpdateRotation(Transform targetTransform)
    {
        transform.rotation = targetTransform.rotation;
    }
}
