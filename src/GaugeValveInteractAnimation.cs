/*
 * Turns a valve object about X in its parent's space, animating over animationTime and alternating
 * direction on each ToggleOpenClose call. The target is built from the rotation captured in Start,
 * so the valve swings between initialRotation turned by -cachedTurnAngle and by +cachedTurnAngle
 * instead of accumulating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaugeValveInteractAnimation : MonoBehaviour
{
    [SerializeField] private GameObject rotationObject;
    [SerializeField] public float animationTime = 0.75f;
    [SerializeField] private float cachedTurnAngle = 45.0f;
    private bool shouldOpen = true;
    private bool isOpening = false;
    private float usedTurnAngle;
    private Quaternion initialRotation;
    
    // Start is called before the first frame update
    void Start()
    {
        initialRotation = rotationObject.transform.localRotation;
        CheckTurnAngle();
    }

    void Update()
    {
        
    }

    public void ToggleOpenClose()
    {
        // A toggle that arrives mid-animation is dropped, which keeps the direction flag and the
        // start rotation in step.
        if (isOpening)
        {
            return;
        }
        StartCoroutine(ToggleOpenCloseValveAnimation());
    }

    private void CheckTurnAngle()
    {
        usedTurnAngle = shouldOpen ? cachedTurnAngle : -cachedTurnAngle;
    }

    private IEnumerator ToggleOpenCloseValveAnimation()
    {
        isOpening = true;
        // shouldOpen starts true, so the first toggle flips it to false and turns the valve by
        // -45°, and the next turns it to +45°: a 90° swing each time.
        shouldOpen = !shouldOpen;
        CheckTurnAngle();
        
        Quaternion startRotation = rotationObject.transform.localRotation;
        Quaternion targetRotation = Quaternion.Euler(usedTurnAngle, 0f, 0f) * initialRotation;

        float elapsedTime = 0f;
        while (elapsedTime < animationTime)
        {
            elapsedTime += Time.deltaTime;
            // Clamping makes the final frame land exactly on the target even when deltaTime
            // overshoots.
            float normalizedTime = Mathf.Clamp01(elapsedTime / animationTime);
            rotationObject.transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, normalizedTime);
            yield return null;
        }
        isOpening = false;
    }
}
