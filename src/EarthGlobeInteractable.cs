/*
 * Spins a globe around its local y axis. Each interaction raises a velocity and friction lowers it
 * every frame. A push adds baseVelocityIncrease plus a share proportional to the current speed, so
 * quick repeated pushes compound. The push sound's pitch is mapped from the speed before the push.
 * onInteract fires only while CanInteract is true, and the cooldown coroutine clears that flag for
 * a short time after each firing. Only the y component of velocity is ever changed.
 */
using System.Collections;
using FMODUnity;
using Unity.VisualScripting;
using UnityEngine;

public class EarthGlobeInteractable : Interactable
{
    [SerializeField] private UnityEngine.Events.UnityEvent onInteract;
    [SerializeField] private AudioClip interactSound;
    [SerializeField] private EventReference interactRef;
    [SerializeField] private float interactVolume = 1f;
    private float interactPitch = 0.75f;
    [SerializeField] private float baseFrictionMultiplier = 0.25f;
    [SerializeField] private float frictionIncreaseFactor = 0.02f;
    [SerializeField] private float baseVelocityIncrease = 100;
    [SerializeField] private float interactCooldown = 0.05f;
    [SerializeField] private float velocityNeededToReachMaxPitch = 3000;
    [SerializeField] private float maxVelocity = 10000;
    [SerializeField] private float minPitch = 0.5f;
    [SerializeField] private float maxPitch = 1.5f;
    [SerializeField] private Transform soundLocation;
    [SerializeField] private float usedVelocityIncrease;

    [SerializeField] private GameObject rotationObject;
    [SerializeField] private float calculatedPitch;

    private Vector3 velocity;
    [SerializeField] private bool shouldUpdate = false;
    void Update()
    {
        // Because of the OR, rotation and friction run on every unpaused frame even after
        // shouldUpdate is cleared. When timeScale is zero, shouldUpdate alone keeps this running,
        // but deltaTime is then zero.
        if(shouldUpdate || Time.timeScale != 0)
        {
            HandleRotation();
            FrictionDecrease();
            if (velocity.y <= 0)
            {
                shouldUpdate = false;
            }
        }
    }

    public override void Interact()
    {
        base.Interact();

        if (!interactRef.IsNull)
        {
            // This reads the pitch from the previous push. If that pitch is 1 or more, this push
            // skips onInteract and only starts the cooldown.
            if (calculatedPitch >= 1)
            {
                StartCoroutine(InteractCooldown());
            }
            // Pitch scales linearly with speed. With min 0.5, max 1.5 and 3000 for full pitch, a
            // speed of 1500 gives 1.0. Speeds above 3000 stay at 1.5.
            calculatedPitch = Mathf.Lerp(minPitch, maxPitch, Mathf.InverseLerp(0, velocityNeededToReachMaxPitch, velocity.y));
            AudioManager.PlayOneShotPitched(interactRef, soundLocation.position, calculatedPitch);
        }
        CheckForAchievement();
        shouldUpdate = true;
        // The push grows with speed: base 100, factor 0.02 and speed 500 give 100 + 100 * 10 =
        // 1100.
        usedVelocityIncrease = baseVelocityIncrease + baseVelocityIncrease * (frictionIncreaseFactor * velocity.y);
        IncreaseVelocity(usedVelocityIncrease);
        if (CanInteract)
        {
            SafeUnityEventInvocation.Invoke_Safe(onInteract);
            StartCoroutine(InteractCooldown());
        }
    }

    private void HandleRotation()
    {
        if (rotationObject != null)
        {
            // The angles are in degrees, so a y velocity of 360 turns the globe once per second.
            rotationObject.transform.localEulerAngles += velocity * Time.deltaTime;
        }
        else
        {
            Debug.LogError("RotationObject Missing reference");
        }
    }

    private void FrictionDecrease()
    {
        // Friction also grows with speed and is applied per frame, not scaled by frame time: at
        // speed 1000 with the defaults it is 0.25 + 20 = 20.25.
        float fricitonAmount = baseFrictionMultiplier + frictionIncreaseFactor * velocity.y;
        if(velocity.y > 0)
        {
            // MoveTowards stops at zero, so friction never reverses the spin.
            velocity = Vector3.MoveTowards(velocity, Vector3.zero, fricitonAmount);
        }
    }

    private void IncreaseVelocity(float increaseAmount)
    {
        // The cap is checked before adding, so one push can take the speed past maxVelocity. Later
        // pushes add nothing until friction brings it back below.
        if(velocity.y >= maxVelocity)
        {
            Debug.Log("We are reaching spinning speeds out of this world yo");
            return;
        }
        velocity += new Vector3(0, increaseAmount, 0);
    }

    private void CheckForAchievement()
    {
        if(calculatedPitch >= velocityNeededToReachMaxPitch)
        {
            Debug.Log("Add achievement for reaching this speed");
        }
    }
    IEnumerator InteractCooldown()
    {
        CanInteract = false;
        // WaitForSeconds uses scaled time, so the cooldown does not end while timeScale is zero.
        yield return new WaitForSeconds(interactCooldown);
        CanInteract = true;
    }
}
