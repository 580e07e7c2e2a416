using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Rotates once to a fixed world rotation over rotationDuration. Calls made while a rotation is
/// running are ignored.
/// </summary>
public class MirrorMover : MonoBehaviour
{
    [Header("Rotation Settings")]
    [Tooltip("The target rotation (in Euler angles) you want to rotate to.")]
    [SerializeField] private Vector3 targetEulerAngles = new Vector3(-50f, 0f, 0f);

    [Tooltip("Time in seconds over which the rotation will complete.")]
    [SerializeField] private float rotationDuration = 2f;


    private bool isRotating = false;

    // This method can be called to initiate the rotation from your script or input event.
    public void StartRotation()
    {
        if (!isRotating)
        {
            // Use a coroutine to smoothly interpolate the rotation over time.
            StartCoroutine(RotateCoroutine());
        }
    }

    private IEnumerator RotateCoroutine()
    {
        isRotating = true;

        Quaternion startRotation = transform.rotation;
        // Convert the target Euler angles to a Quaternion.
        Quaternion endRotation = Quaternion.Euler(targetEulerAngles);
        float elapsed = 0f;

        // If rotationDuration is zero or less, the loop is skipped and the rotation snaps straight
        // to the target.
        while (elapsed < rotationDuration)
        {
            // Use Slerp (Spherical Linear Interpolation) for smooth rotation interpolation.
            transform.rotation = Quaternion.Slerp(startRotation, endRotation, elapsed / rotationDuration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Ensure the final rotation is set exactly to the target.
        transform.rotation = endRotation;
        isRotating = false;
    }
}
