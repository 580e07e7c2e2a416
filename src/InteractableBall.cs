/*
 * Spins a child object by adding a stored velocity to its Euler angles each frame; the Y component
 * is the spin rate. Each interaction adds spin, scaled up by the current spin, nudges the ball
 * forward and locks interaction for a short cooldown. Per-frame friction pulls the spin back to
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractableBall : Interactable
{
    [SerializeField] private float interactVolume = 1;

    [SerializeField] private float baseFrictionMultiplier = 0.25f;
    [SerializeField] private float frictionIncreaseFactor = 0.05f;
    [SerializeField] private float baseVelocityIncrease = 100;
    [SerializeField] private float usedVelocityIncrease;

    [SerializeField] private float interactCooldown = 0.05f;

    [SerializeField] private float velocityNeededToReachMaxPitch = 3000;

    [SerializeField] private float maxVelocity = 10000;

    [SerializeField] private float minPitch = 0.5f;
    [SerializeField] private float maxPitch = 1.5f;

    [SerializeField] private GameObject rotationObject;

    Vector3 velocity = new Vector3();

    [SerializeField] bool shouldUpdate = false;

    void Update()
    {
        // This passes whenever the game is not paused, whatever shouldUpdate holds.
        if (shouldUpdate || Time.timeScale != 0)
        {
            HandleRotation();

            FrictionDecrease();

            if (velocity.y <= 0)
            {
                shouldUpdate = false;
            }
        }
    }

    void HandleRotation()
    {
        if (rotationObject != null)
        {
            rotationObject.transform.localEulerAngles += velocity * Time.deltaTime;
        }
        else
        {
            Debug.LogError("RotationObject Missing reference");
        }
    }

    public override void Interact()
    {
        base.Interact();

        // Faster spin makes each push stronger: at velocity.y 100 the increase is 100 + 100 *
        // (0.05 * 100) = 600.
        usedVelocityIncrease = baseVelocityIncrease + baseVelocityIncrease * (frictionIncreaseFactor * velocity.y);

        PushForce();

        IncreaseVelocity(usedVelocityIncrease);


        StartCoroutine(InteractCooldown());
    }

    void IncreaseVelocity(float increaseAmount)
    {
        // The cap is checked before adding, so one push can carry velocity.y past maxVelocity.
        // Further pushes are ignored until friction brings it back below the cap.
        if (velocity.y >= maxVelocity)
        {
            Debug.Log("We are reaching spinning speeds out of this world yo");
            return;
        }

        velocity += new Vector3(0, increaseAmount, 0);
    }
    void FrictionDecrease()
    {
        // Friction per frame grows with spin and is not scaled by frame time: at velocity.y 100
        // the step is 0.25 + 0.05 * 100 = 5.25.
        float factor = baseFrictionMultiplier + (frictionIncreaseFactor * velocity.y);

        if(velocity.y > 0)
        {
            //Flexibility to make friction decrease based purely on velocity or nothing else
            velocity = Vector3.MoveTowards(velocity, Vector3.zero, factor);
        }
    }

    void PushForce()
    {
        Vector3 direction = PlayerController.Instance.transform.localPosition - transform.position;

        // Moves the ball along its own forward axis at 100 units per second for this frame.
        transform.Translate(Vector3.forward * Time.deltaTime * 100);
    }

    IEnumerator InteractCooldown()
    {
        CanInteract = false;
        yield return new WaitForSeconds(interactCooldown);
        CanInteract = true;
    }
}
