/*
 * Spins a child object about its local Y axis at currentRotationSpeed degrees per second while the
 * component is enabled, and ramps that speed down to 0 or up to cachedRotationSpeed over
 * timeToStopRotating seconds when toggled. canBeTurnedOnOff locks out further toggles until the
 * running ramp ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CeelingFanController : MonoBehaviour
{
    [SerializeField] private GameObject rotationPointObject;

    [SerializeField] private float currentRotationSpeed = 25;
    [SerializeField] private float cachedRotationSpeed = 25;
    [SerializeField] private bool shouldRotate = true;
    [SerializeField] private float timeToStopRotating = 2;

    /// <summary>
    /// Cleared by each ramp coroutine at its start and set again only after its final snap.
    /// </summary>
    bool canBeTurnedOnOff = true;
    public bool isOn = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    void Update()
    {
        if (shouldRotate)
        {
            Rotate();
        }
    }

    private void Rotate()
    {
        // Scaling by deltaTime makes the speed frame-rate independent.
        rotationPointObject.transform.localEulerAngles += new Vector3(0, currentRotationSpeed, 0) * Time.deltaTime;
    }

    private void OnDestroy()
    {
        shouldRotate = false;
    }

    private void OnDisable()
    {
        shouldRotate = false;
    }

    private void OnEnable()
    {
        shouldRotate = true;
    }

    public void ToggleFanOnOff()
    {
        if (!canBeTurnedOnOff)
        {
            return;
        }

        // StartCoroutine runs the coroutine up to its first yield at once, so isOn is already set
        // on return. Each call starts one ramp.
        if (isOn)
        {
            StartCoroutine(TurnOffFan());
        }
        else
        {
            StartCoroutine(TurnOnFan());
        }
    }

    private IEnumerator TurnOffFan()
    {
        isOn = false;
        canBeTurnedOnOff = false;
        var timer = 0f;

        while (timer < timeToStopRotating)
        {
            timer += Time.deltaTime;
            // With cached speed 25 and 2 seconds, speed drops by 12.5 per second.
            currentRotationSpeed -= cachedRotationSpeed / timeToStopRotating * Time.deltaTime;
            yield return null;
        }

        // Frame steps rarely sum to the exact duration, so the speed is snapped to its end value.
        currentRotationSpeed = 0;
        canBeTurnedOnOff = true;
        Debug.Log("Fan should be off");
        yield return null;
    }

    private IEnumerator TurnOnFan()
    {
        isOn = true;
        canBeTurnedOnOff = false;
        var timer = 0f;

        while (timer < timeToStopRotating)
        {
            timer += Time.deltaTime;
            // Adds per frame to whatever the speed was, not from 0.
            currentRotationSpeed += cachedRotationSpeed / timeToStopRotating * Time.deltaTime;
            yield return null;
        }

        currentRotationSpeed = cachedRotationSpeed;
        canBeTurnedOnOff = true;
        Debug.Log("Fan should be on");
        yield return null;
    }
}
