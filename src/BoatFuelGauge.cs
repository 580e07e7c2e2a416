/*
 * Drives a fuel gauge needle by writing a value into the x component of objectToRotate's local
 * rotation quaternion. DrainGuage starts a coroutine that slides targetAngle toward
 * desiredFuelAngle. While the game isn't paused, Update moves the needle toward targetAngle at
 * moveSpeed per second. RefillGas cancels draining, resets targetAngle to 0 and lets the boat
 * wheel move again.
 */
using System.Collections;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;

public class BoatFuelGauge : MonoBehaviour
{
   
    [SerializeField]
    private float moveSpeed = 3;
    [SerializeField]
    private float firstDuration = 24;
    [SerializeField]
    private float secondDurtaion = 22;
    [SerializeField]
    private float desiredFuelAngle = 1f;
    private BoatSequance boatSequance;
    [SerializeField]
    private BoatWheel boatWheel;
    [SerializeField]
    private float targetAngle;
    [SerializeField]
    private GameObject objectToRotate;

    [SerializeField]
    private float currentAngle;

    [SerializeField] private bool hasTriggered = false;

    void Start()
    {
        // The boat can't steer until RefillGas runs.
        boatWheel.canMove = false;
        
        targetAngle = 1;
        boatSequance = FindAnyObjectByType<BoatSequance>();
    }

    void Update()
    {
        if (PlayerData.instace.isPaused)
        {
            return;
        }
        HandleMovement();

        objectToRotate.transform.localRotation = new Quaternion(currentAngle, objectToRotate.transform.localRotation.y, objectToRotate.transform.localRotation.z, objectToRotate.transform.localRotation.w);
    }

    void HandleMovement()
    {
        // This starts from the quaternion's current x component, so moveSpeed is in those units
        // per second, not degrees.
        currentAngle = Mathf.MoveTowards(objectToRotate.transform.localRotation.x, targetAngle, moveSpeed * Time.deltaTime);
    }

    public void SavePointMiddle()
    {
        hasTriggered = true;
    }

    public void RefillGas()
    {
 
        boatWheel.canMove = true;
        StopAllCoroutines();
       targetAngle = 0;
        
    }

    public void DrainGuage()
    {
        float duration = firstDuration;
        // The first drain takes firstDuration (24 by default); any later drain, or one after
        // SavePointMiddle, takes secondDurtaion (22).
        if (hasTriggered)
        {
            duration = secondDurtaion;
        }
        StartCoroutine(DrainGaugeDuration(duration));
        hasTriggered = true;
      
    }

    IEnumerator DrainGaugeDuration(float duration)
    {
        float timer = 0;
        // Draining starts from wherever targetAngle is now, for example 0 after a refill.
        float startingAngle = targetAngle;

        while (timer < duration)
        {
            float t = timer / duration;  
            targetAngle = Mathf.Lerp(startingAngle, desiredFuelAngle, t);

            timer += Time.deltaTime;
            yield return null;  
        }

        yield return null;
    }

}
