/*
 * Spins an object around rotateDirection. Without a PhysicsMover it lerps the object's local
 * rotation toward targetAngle. With one, it rotates a helper object and passes the helper's
 * rotation to the mover. Update calls Rotate when rotateInterval has passed and isRotating is set.
 * Public methods switch rotation on or off at once, ease currentSpeed to zero or back to
 * rotateSpeed over a given time, or rotate toward a fixed step for a set time. The instant
 * switches first stop any easing in progress.
 */
using System.Collections;
using KinematicCharacterController;
using NaughtyAttributes;
using UnityEngine;

public class GenericRotate : MonoBehaviour
{
    [InfoBox("Keep RotateDirection to values between -1 and 1, speed is controlled completely with RotateSpeed")]
    [SerializeField] Vector3 rotateDirection = Vector3.zero;
    [SerializeField] float rotateSpeed = 5f;
    [SerializeField] bool isRotating = true;
    [SerializeField] bool rotateThisObject = true;

    /// <summary>
    /// At 0, Rotate runs every frame. Larger values skip frames, but each step still uses only the
    /// latest frame's delta.
    /// </summary>
    [SerializeField] float rotateInterval;

    [HideIf(nameof(rotateThisObject))]
    [SerializeField] GameObject objectToRotate;

    [SerializeField] PhysicsMover physicsMover;

    Quaternion targetAngle;
    float timer;

    /// <summary>
    /// Speed used by the PhysicsMover path. The easing coroutine changes this value, while the
    /// other path uses rotateSpeed.
    /// </summary>
    float currentSpeed;

    GameObject dummyPhysObj;
    void Start()
    {
        if (rotateThisObject) objectToRotate = gameObject;
        currentSpeed = rotateSpeed;

        if (physicsMover != null)
        {
            // A new GameObject starts at the world origin with identity rotation, so the mover's
            // rotation is built up from there.
            dummyPhysObj = new GameObject(gameObject.name + " dummy obj");
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= rotateInterval && isRotating) {
            timer = 0;
            Rotate();
        }
    }

    void Rotate()
    {
        if (physicsMover == null)
        {
            // Each call covers a fraction of the remaining angle. For example, rotateSpeed 5 at 60
            // fps closes about 8% per frame.
            objectToRotate.transform.localRotation = Quaternion.Lerp(objectToRotate.transform.localRotation, targetAngle, rotateSpeed * Time.deltaTime);
        }
        else
        {
            Quaternion targetRotation = dummyPhysObj.transform.rotation * Quaternion.Euler(rotateDirection);

            Quaternion.Lerp(dummyPhysObj.transform.rotation, targetRotation, rotateSpeed * Time.deltaTime);

            // rotateDirection is treated as degrees per second scaled by currentSpeed. For
            // example, (0, 1, 0) at speed 5 turns 5 degrees per second around local y.
            dummyPhysObj.transform.Rotate(rotateDirection * currentSpeed * Time.deltaTime, Space.Self);

            physicsMover.SetRotation(dummyPhysObj.transform.rotation);
        }
    }

    public void ToggleRotate()
    {
        StopAllCoroutines();
        isRotating = !isRotating;
    }

    public void EnableRotate()
    {
        StopAllCoroutines();
        isRotating = true;
    }

    public void DisableRotate()
    {
        StopAllCoroutines();
        isRotating = false;
    }

    /// <summary>
    /// Eases toward the opposite state. isRotating stays true during the easing and is cleared at
    /// the end only when easing down to zero.
    /// </summary>
    public void toggleRotateLerp(float timeToLerp)
    {
        StopAllCoroutines();

        if (isRotating)
        {
            StartCoroutine(SmoothChangeSpeed(currentSpeed, 0f, timeToLerp, false));
        }
        else
        {
            StartCoroutine(SmoothChangeSpeed(currentSpeed, rotateSpeed, timeToLerp, true));
        }
    }

    public void RotateForTimeAmount(float timeToRotate) => StartCoroutine(RotateForTime(timeToRotate));

    IEnumerator RotateForTime(float timeToRotate)
    {
        targetAngle = objectToRotate.transform.localRotation * Quaternion.Euler(rotateDirection);
        // The duration also becomes the lerp rate and stays in rotateSpeed afterwards. For
        // example, 2 seconds sets rotateSpeed to 2, which toggleRotateLerp then uses as its
        // speed-up target.
        rotateSpeed = timeToRotate;
        isRotating = true;
        yield return new WaitForSeconds(timeToRotate);
        isRotating = false;
    }

    IEnumerator SmoothChangeSpeed(float startSpeed, float targetSpeed, float duration, bool enableRotation)
    {
        float elapsedTime = 0f;
        // Rotation stays on while easing in either direction, so the speed change is visible.
        isRotating = true;

        while (elapsedTime < duration)
        {
            // elapsedTime / duration runs from 0 toward 1 but stops short of 1, so the line after
            // the loop sets the exact target.
            currentSpeed = Mathf.Lerp(startSpeed, targetSpeed, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        currentSpeed = targetSpeed;

        if (!enableRotation) isRotating = false;
    }
}
