/*
 * A hold interactable that can slide the player camera onto CameraTarget while held and gives the
 * camera back when the hold ends, raising OnInteract and OnUninteract. Both poses are stored
 * relative to this object, so the motion follows the object if it moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericHoldCameraDecouple : HoldInteractable
{
    [SerializeField] private Transform CameraTarget;
    [SerializeField] private float lerpSpeed = 0.5f;
    [SerializeField] private AnimationCurve lerpCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private bool lerpToCameraTarget;
    [SerializeField] private UnityEvent OnInteract;
    [SerializeField] private UnityEvent OnUninteract;

    Vector3 cachedCamPos;
    Quaternion cachedCamQuat;
    bool hasCachedCam;

    public override void HoldingInteractUpdate()
    {
    }
    public override void StartInteract()
    {
        OnInteract.Invoke();
        if(lerpToCameraTarget && CameraTarget != null)
        {
            // Stopping running coroutines first keeps an earlier lerp from fighting the new one.
            StopAllCoroutines();
            StartCoroutine(LerpToCameraTarget());
        }
    }

    protected override void EndInteract()
    {
        OnUninteract.Invoke();

        if(lerpToCameraTarget && CameraTarget != null)
        {
            StopAllCoroutines();
            StartCoroutine(LerpFromCameraTarget());
        }
    }

    IEnumerator LerpToCameraTarget()
    {
        PlayerData.instace.cameraDecoupled = true;

        // The camera pose is cached only once per hold cycle, and LerpFromCameraTarget clears the
        // flag so the next hold captures it again.
        if (!hasCachedCam)
        {
            cachedCamPos = transform.InverseTransformPoint(PlayerData.instace.playerCameraTransform.position);
            cachedCamQuat = Quaternion.Inverse(transform.rotation) * PlayerData.instace.playerCameraTransform.rotation;
        }

        hasCachedCam = true;
        // The duration equals the local-space distance in units, so 2 units take 2 seconds, and a
        // distance of 0 skips the loop entirely.
        float lerpTime = Vector3.Distance(cachedCamPos, transform.InverseTransformPoint(CameraTarget.position));
        float elapsedTime = 0;
        while (elapsedTime < lerpTime)
        {
            float mod = lerpCurve.Evaluate(elapsedTime / lerpTime);
            Vector3 pos = transform.InverseTransformPoint(CameraTarget.position);
            Quaternion rot = Quaternion.Inverse(transform.rotation) * CameraTarget.rotation;
            PlayerData.instace.playerCameraTransform.position = transform.TransformPoint(Vector3.Lerp(cachedCamPos, pos, mod));
            PlayerData.instace.playerCameraTransform.rotation = Quaternion.Slerp(cachedCamQuat, rot, mod);

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    IEnumerator LerpFromCameraTarget()
    {
        // Releasing only hands the camera back, and nothing animates it away from the target.
        PlayerData.instace.cameraDecoupled = false; 
        hasCachedCam = false;
        yield return null;
    }
}
