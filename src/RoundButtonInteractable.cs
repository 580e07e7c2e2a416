/*
 * Makes an interactable button. On each press it may fire a UnityEvent, then plays a pitched sound
 * and animation and locks CanInteract for a cooldown. isInSmallMode chooses the small or big
 * variant, which sets the pitch, the animation speed and the cooldown length. interactOnce locks
 * the button for good, runUnityEventsOnce limits the event to the first press, and
 * overRideCanInteractCooldown leaves CanInteract untouched by the cooldowns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RoundButtonInteractable : Interactable
{
    [SerializeField] private float animationSpeedMultiplierBig = 1f;
    [SerializeField] private float animationSpeedMultiplierSmall = 0.5f;

    [SerializeField] private float smallPitch = 0.5f;
    [SerializeField] private float bigPitch = 1f;

    [SerializeField] private bool runUnityEventsOnce = false; bool hasUsedUnityEvents = false;

    [SerializeField] private AudioClip pressSound;
    [SerializeField] private AudioClip cantPressSound;

    [SerializeField] public bool isInSmallMode;

    [SerializeField] private bool interactOnce = false; bool hasInteracted = false;

    [SerializeField] private UnityEvent onPressAction;

    Animator animator;

    [SerializeField] bool overRideCanInteractCooldown;

    private void Start()
    {
        // Start needs an Animator on the same object; later presses check it for null, but this
        // call does not.
        animator = GetComponent<Animator>();

        //Setting default speed
        animator.SetFloat("PressedSpeed", animationSpeedMultiplierBig);
    }

    public override void Interact()
    {
        base.Interact();

        if (interactOnce)
        {
            CanInteract = false;
        }

        //Unity events stuffs
        if (!hasUsedUnityEvents)
        {
            onPressAction.Invoke();
        }

        //Running once
        if (runUnityEventsOnce)
        {
            // The flag is set after the invoke, so the first press still fires the event.
            hasUsedUnityEvents = true;
        }


        OnPressed();
    }

    private void OnPressed()
    {
        if (!isInSmallMode)
        {
            StartCoroutine(ButtonPressBigCooldown());
        }
        else
        {
            StartCoroutine(ButtonPressSmallCooldown());
        }
    }

    /// <summary>
    /// Plays the can't-press sound at the big pitch and locks interaction for a fixed 0.2 s,
    /// without touching the animator.
    /// </summary>
    IEnumerator CantPressButtonSmall()
    {
        //Cooldown
        if (!overRideCanInteractCooldown)
        {
            CanInteract = false;

        }

        if(cantPressSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(cantPressSound, transform.position, 1, bigPitch, 500f);
        }

        yield return new WaitForSeconds(0.2f);

        if (!interactOnce && !overRideCanInteractCooldown)
        {
            CanInteract = true;

        }
        yield return null;
    }

    IEnumerator ButtonPressBigCooldown()
    {
        //Cooldown
        if (!overRideCanInteractCooldown)
        {
            CanInteract = false;

        }

        //Sound stuffs
        if (pressSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(pressSound, transform.position, 1, bigPitch, 500f);
        }

        //Animation stuffs
        if (animator != null)
        {
            animator.SetFloat("PressedSpeed", animationSpeedMultiplierBig);
            animator.SetTrigger("Pressed");
        }

        // The cooldown matches the animation length at that speed: multiplier 1 gives 1 s, and 0.5
        // in small mode gives 2 s. A multiplier of 0 makes the wait infinite, so the button never
        // unlocks.
        yield return new WaitForSeconds(1 / animationSpeedMultiplierBig);

        //Cooldown
        if (!interactOnce && !overRideCanInteractCooldown)
        {
            // Skipped under interactOnce, so the lock set in Interact stays in place.
            CanInteract = true;

        }
    }

    IEnumerator ButtonPressSmallCooldown()
    {
        //Cooldown
        if (!overRideCanInteractCooldown) CanInteract = false;

        //Sound stuffs
        if (pressSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(pressSound, transform.position, 1, smallPitch, 500f);
        }

        //Animation stuffs
        if (animator != null)
        {
            animator.SetFloat("PressedSpeed", animationSpeedMultiplierSmall);
            animator.SetTrigger("Pressed");
        }

        yield return new WaitForSeconds(1/animationSpeedMultiplierSmall);

        //Cooldown
        if (!interactOnce && !overRideCanInteractCooldown) CanInteract = true;
    }
}
