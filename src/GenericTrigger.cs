/*
 * Raises onEnterTrigger and onExitTrigger when a collider with the Player tag, an alternative tag,
 * or either of them enters or leaves this object's trigger. Entry also passes through an optional
 * cooldown, an optional check on the player controller's grounding state and a one-shot flag. Exit
 * passes through the same tag test and its own one-shot flag. With handleDisableWhileInside set,
 * the object tracks whether a matching collider is inside. Disabling it while one is inside fires
 * the exit event that the physics system would no longer send. ResetTrigger rearms both one-shot
 * flags.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]

public class GenericTrigger : MonoBehaviour
{
    /// <summary>
    /// When set, the enter and exit events each fire at most once until ResetTrigger. Their flags
    /// are separate, so using the enter shot does not block the exit.
    /// </summary>
    [SerializeField]
    private bool ActivateOnce;

    public UnityEvent onEnterTrigger;
    public UnityEvent onExitTrigger;

    private bool enterActivated;
    private bool exitActivated;

    [SerializeField]
    private bool hasCooldown;
    [ShowIf(nameof(hasCooldown))]
    [SerializeField]
    private float cooldown;
    /// <summary>
    /// This is set by CooldownRutine and blocks entries only; exits ignore it.
    /// </summary>
    private bool cooldownActive;
    
    [SerializeField]
    private bool checkForGrounded;
    [ShowIf(nameof(checkForGrounded))]
    public bool triggerWhenGrounded;
    
    [SerializeField]
    private bool checkAlternativeTag;
    [ShowIf(nameof(checkAlternativeTag))]
    [Tag]
    [SerializeField]
    private string alternativeTag = "Player";

    [ShowIf(nameof(checkAlternativeTag))]
    [SerializeField]
    private bool onlyCheckForAlternativeTag;

    [SerializeField]
    private bool handleDisableWhileInside;

    /// <summary>
    /// This is a single flag, not a count, so the first matching exit clears it even if another
    /// tagged collider is still inside.
    /// </summary>
    private bool isPlayerInside;

    private void OnTriggerEnter(Collider other)
    {
       
        // The cooldown check comes first, so entries blocked by it never use up the ActivateOnce
        // shot.
        if (cooldownActive)
        {
            return;
        }


        if (onEnterTrigger == null)
        {
            return;
        }

        // With onlyCheckForAlternativeTag, only alternativeTag matches; otherwise either Player or
        // alternativeTag matches; with checkAlternativeTag off, only Player matches.
        bool isEntered = false;
        if (checkAlternativeTag)
        {
            if (onlyCheckForAlternativeTag)
            {
                isEntered = other.gameObject.CompareTag(alternativeTag);
            }
            else
            {
                isEntered = other.gameObject.CompareTag("Player") || other.gameObject.CompareTag(alternativeTag);
            }
        }
        else
        {
            isEntered = other.gameObject.CompareTag("Player");
        }

        if (isEntered)
        {
            if (checkForGrounded)
            {
                // Grounding is read from the PlayerController singleton, not from the entering
                // collider. An object with the alternative tag is therefore judged by the player's
                // state.
                if (triggerWhenGrounded && PlayerController.Instance.Motor.GroundingStatus.IsStableOnGround == false)
                {
                    return;
                }

                if (triggerWhenGrounded == false && PlayerController.Instance.Motor.GroundingStatus.IsStableOnGround)
                {
                    return;
                }
            }

            Debug.Log("Object with valid tag entered Generic trigger: " + transform.name, this);

            // The one-shot check runs after the tag and grounding filters, so rejected entries
            // leave it armed.
            if (ActivateOnce)
            {
                if (enterActivated == true)
                {
                    return;
                }

                enterActivated = true;
            }

            if (hasCooldown)
            {
                // The cooldown starts before the event runs, so entries caused by listeners in the
                // same frame are already blocked.
                StartCoroutine(CooldownRutine());
            }

            if (handleDisableWhileInside)
            {
                isPlayerInside = true;
            }

            onEnterTrigger.Invoke();
        }
    }

    public void ResetTrigger()
    {
        enterActivated = false;
        exitActivated = false;
        isPlayerInside = false;
    }

    /// <summary>
    /// This covers the cooldown window; if the object is disabled during it, OnDisable clears the
    /// flag that this coroutine can no longer reset.
    /// </summary>
    IEnumerator CooldownRutine()
    {
        cooldownActive = true;
        yield return new WaitForSeconds(cooldown);
        cooldownActive = false;
    }

    /// <summary>
    /// Exit applies only the tag filter and the one-shot flag; cooldown and grounding do not affect
    /// it.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (onExitTrigger == null)
        {
            return;
        }

        bool isExited = false;
        if (checkAlternativeTag)
        {
            if (onlyCheckForAlternativeTag)
            {
                isExited = other.gameObject.CompareTag(alternativeTag);
            }
            else
            {
                isExited = other.gameObject.CompareTag("Player") || other.gameObject.CompareTag(alternativeTag);
            }
        }
        else
        {
            isExited = other.gameObject.CompareTag("Player");
        }

        if (isExited)
        {
            if (ActivateOnce)
            {
                if (exitActivated == true)
                {
                    return;
                }

                exitActivated = true;
            }

            if (handleDisableWhileInside)
            {
                isPlayerInside = false;
            }

            onExitTrigger.Invoke();
        }
    }

    private void OnDisable()
    {
        // Disabling stops the cooldown coroutine, so its flag would otherwise never clear.
        cooldownActive = false;

        if (handleDisableWhileInside && isPlayerInside)
        {
            isPlayerInside = false;

            // This follows the same one-shot rule as OnTriggerExit and marks the shot used, so a
            // later real exit will not fire it a second time.
            if (onExitTrigger != null && (!ActivateOnce || !exitActivated))
            {
                if (ActivateOnce)
                {
                    exitActivated = true;
                }

                onExitTrigger.Invoke();
                Debug.Log("Trigger disabled while player inside, firing exit event: " + transform.name, this);
            }
        }
    }

    private void OnDestroy()
    {
        // Unity runs OnDisable before OnDestroy on an active object, and that clears
        // isPlayerInside, so the exit event is not raised twice in that case.
        if (handleDisableWhileInside && isPlayerInside)
        {
            isPlayerInside = false;

            if (onExitTrigger != null && (!ActivateOnce || !exitActivated))
            {
                if (ActivateOnce)
                {
                    exitActivated = true;
                }

                onExitTrigger.Invoke();
                Debug.Log("Trigger destroyed while player inside, firing exit event: " + transform.name, this);
            }
        }
    }
}
