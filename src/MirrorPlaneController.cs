/*
 * Moves a mirror plane between the player camera and a fixed lock target.
 * EnablePlayerControlledMirror hands transform control to the clipped mirror and runs a coroutine.
 * That coroutine slides the plane to the camera, turns it to the camera's yaw minus 90 degrees,
 * then parents it to the camera. DisablePlayerControlledMirror only requests a lock. Update then
 * waits until the plane's yaw and world Z stay close to LockedTransform for longer than
 * minTimeLooking. It then plays an end sequence that turns and slides the plane onto the target
 * and parents it there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MirrorPlaneController : MonoBehaviour
{
    public ClippedMirrorController clippedMirrorController;

    [Header("Animation Settings")]
    public float startSequenceDuration = 3f;
    public float endSequenceDuration = 1f;
    public AnimationCurve startSequenceCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve endSequenceCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Lock Target")]
    public Transform LockedTransform;
    [Header("Lock Sequence Thresholds")]
    public float rotationThreshold = 5f; 
    public float zDistanceThreshold = 2f;
    /// <summary>
    /// Seconds the plane must stay within both thresholds before the lock starts; leaving either
    /// one resets the count.
    /// </summary>
    public float minTimeLooking = 0.5f;
    /// <summary>
    /// lockRequested is set by RequestLock and cleared when the end sequence starts; isAnimating
    /// blocks a second start until that sequence finishes.
    /// </summary>
    private bool lockRequested = false;
    private bool isAnimating = false;
    private float counter = 0f;
    /// <summary>
    /// Kept so the lock can stop a start sequence that is still running.
    /// </summary>
    private Coroutine startSequenceRoutine;

    public void ParentMirrorPlaneToCamera()
    {
        startSequenceRoutine = StartCoroutine(AnimateMirrorPlaneToCamera());
    }

    private void Update()
    {
        if (lockRequested && !isAnimating && LockedTransform != null)
        {
            float currentRotationY = transform.rotation.eulerAngles.y;
            float targetRotationY = LockedTransform.rotation.eulerAngles.y;
            // DeltaAngle handles wrap-around, so 359 and 2 degrees count as 3 apart.
            bool rotationsAreCloseEnough = Mathf.Abs(Mathf.DeltaAngle(currentRotationY, targetRotationY)) <= rotationThreshold;
            bool zPosSameEnough = Mathf.Abs(transform.position.z - LockedTransform.position.z) <= zDistanceThreshold;

            if (rotationsAreCloseEnough && zPosSameEnough)
            {
                counter += Time.deltaTime;
                if (counter > minTimeLooking)
                {
                    isAnimating = true;
                    lockRequested = false;
                    counter = 0f;
                    // Stopping the start sequence keeps it from moving or reparenting the plane to
                    // the camera after the end sequence has begun.
                    if (startSequenceRoutine != null)
                    {
                        StopCoroutine(startSequenceRoutine);
                        startSequenceRoutine = null;
                    }
                    StartCoroutine(PlayEndSequence());
                }
            }
            else
            {
                counter = 0;
            }
        }
    }

    /// <summary>
    /// Runs two phases, each startSequenceDuration long: first the position follows the camera as
    /// it moves, then the yaw turns while the position is snapped to the camera every frame.
    /// </summary>
    private IEnumerator AnimateMirrorPlaneToCamera()
    {
        Transform playerTransform = PlayerData.instace.GetPlayerCameraTransform;

        // Position Animation
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = playerTransform.position;

        // Initial Y-axis rotation
        float startYRotation = transform.rotation.eulerAngles.y;
        // Target yaw is the camera's yaw minus 90 degrees; a camera at 30 degrees gives 300.
        float targetYRotation = (playerTransform.rotation * Quaternion.Euler(0, -90, 0)).eulerAngles.y;

        float elapsedTime = 0f;
        while (elapsedTime < startSequenceDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / startSequenceDuration;
            float curveValue = startSequenceCurve.Evaluate(progress);

            targetPosition = playerTransform.position;
            // Animate Position
            transform.position = Vector3.Lerp(startPosition, targetPosition, curveValue);
            yield return null;
        }

        elapsedTime = 0f;
        while (elapsedTime < startSequenceDuration)
        {
            transform.position = playerTransform.position; // Assure snapping to position

            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / startSequenceDuration;
            float curveValue = startSequenceCurve.Evaluate(progress);

            targetYRotation = (playerTransform.rotation * Quaternion.Euler(0, -90, 0)).eulerAngles.y;
            // Animate Y-axis Rotation
            float newYRotation = Mathf.LerpAngle(startYRotation, targetYRotation, curveValue);

            // Combine Rotations
            transform.rotation = Quaternion.Euler(0, newYRotation, 0);
            yield return null;
        }

        // The final values are set exactly after the loops, since the last frame's progress need
        // not land on the curve's end point.
        targetYRotation = (playerTransform.rotation * Quaternion.Euler(0, -90, 0)).eulerAngles.y;

        // Finalize Rotation
        transform.rotation = Quaternion.Euler(0, targetYRotation, 0);

        // Finalize Position
        transform.position = playerTransform.position;

        // Parent to Camera
        transform.parent = playerTransform;
    }

    /// <summary>
    /// Turns on transform control in the clipped mirror, then starts the move to the camera.
    /// </summary>
    public void EnablePlayerControlledMirror()
    {
        clippedMirrorController.SetTransformControl(true);
        ParentMirrorPlaneToCamera();
    }

    /// <summary>
    /// Moves nothing itself; the lock runs later from Update once the alignment conditions hold.
    /// </summary>
    public void DisablePlayerControlledMirror()
    {
        RequestLock();
    }

    
    /// <summary>
    /// Unparents first so the plane stops following the camera. It then turns from the camera's yaw
    /// minus 90 to the target's yaw while staying on the camera, and finally slides from the camera
    /// position to the target.
    /// </summary>
    private IEnumerator PlayEndSequence()
    {
        transform.parent = null;
        Transform playerTransform = PlayerData.instace.GetPlayerCameraTransform;

        float elapsedTime = 0f;
        while (elapsedTime < endSequenceDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / endSequenceDuration;
            float positionProgress = endSequenceCurve.Evaluate(progress);

            transform.position = playerTransform.position;

            float currentYRotation = playerTransform.eulerAngles.y - 90;
            float targetYRotation = LockedTransform.eulerAngles.y;
            float newYRotation = Mathf.LerpAngle(currentYRotation, targetYRotation, positionProgress);

            // Combine rotations
            transform.rotation = Quaternion.Euler(0, newYRotation, 0);
            yield return null;
        }


        elapsedTime = 0f;
        while (elapsedTime < endSequenceDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / endSequenceDuration;
            float positionProgress = endSequenceCurve.Evaluate(progress);
            // The start point is read each frame, so the slide follows a moving camera.
            Vector3 startPosition = playerTransform.position;
            Vector3 targetPosition = LockedTransform.position;
            transform.position = Vector3.Lerp(startPosition, targetPosition, positionProgress);


            yield return null;
        }

        // Snaps exactly onto the target and parents the plane there; clearing isAnimating lets a
        // new lock request start another sequence.
        transform.position = LockedTransform.position;
        transform.rotation = Quaternion.Euler(0 , LockedTransform.eulerAngles.y , 0);
        clippedMirrorController.doCollissionAnyway = true;
        transform.parent = LockedTransform;

        isAnimating = false;
    }

    public void RequestLock()
    {
        lockRequested = true;
    }
}
