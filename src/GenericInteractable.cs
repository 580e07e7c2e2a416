/*
 * A configurable interactable that plays FMOD one-shot sounds when used, fires its UnityEvents
 * (optionally after a delay), and can disable or destroy itself. Interact runs only outside the
 * cooldown window: CooldownLogic resets the shared timer field and counts it up again. IsLocked
 * and GetKeyNum report the key requirement to the base class, and LockedInteract plays the locked
 * sound and event. Hover events fire from ActivateOutline, at most once when triggerOnHoverOnce is
 * set.
 */
using FMODUnity;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericInteractable : Interactable
{
    
    public UnityEvent onInteract;
    [MinValue(0f)]
    public float onInteractDelay;

    public UnityEvent onHover = new UnityEvent();
    public bool triggerOnHoverOnce = true;
    private bool onHoverTriggered = false;

    public UnityEvent onLockedInteract;

    public AudioClip interactSound;
    public AudioClip lockedInteractSound;

    [Header("Sounds (can be null)")]


    public EventReference interactSoundEvent;
    [ShowIf(nameof(hasCloseSound))] // check bool below
    public EventReference interactCloseSoundEvent;

    public EventReference lockedInteractSoundEvent;
    public bool enableCooldown;
    [MinValue(0)]
    public float cooldown;
    /// <summary>
    /// Starts far above a usual cooldown so the first Interact passes the cooldown gate;
    /// CooldownLogic sets it to 0 after that.
    /// </summary>
    private float timer = 999;
    private const int AXE_INDEX = 3;
    [Tooltip("will switch between 2 events when interacting")]
    [SerializeField]
    private bool hasCloseSound;
    [SerializeField]
    private bool singleInteraction, destroyOnInteract;
    [SerializeField] private bool needsKey, useLeftHand;
    [ShowIf(nameof(needsKey))]
    [SerializeField]
    private int keyNum;
    [ShowIf(nameof(needsKey))]
    [Tooltip("If the needed item is reusable, this bool will get rid of it")]
    [SerializeField]
    private bool removeReusableItem;
    private bool isOpened;
    public override void Awake()
    {
        base.Awake();
        if (useLeftHand)
            interactHand = HandType.Left;
    }

    public override void Interact()
    {
        // While the cooldown is counting, for example with cooldown 2 and timer 0.7, the whole
        // interaction is dropped, including its sounds and events.
        if (enableCooldown && timer < cooldown) { return; }
        base.Interact();
        //experimental axe juice
        if (viewmodelIndex == AXE_INDEX)
        {
            Screenshake.SimplifiedShake(Screenshake.Simplified_Settings.Axe);
        }

        if(interactSound != null) { Debug.LogWarning(gameObject.name +  " Still has audioclips. Change them out for fmod events", this); }
        if (!hasCloseSound)
        {
            if (!interactSoundEvent.IsNull) { AudioManager.PlayOneShotAttached(interactSoundEvent, gameObject); }
        }
        else
        {
            // With hasCloseSound the two events alternate: the first use plays interactSoundEvent
            // and sets isOpened, and the next plays the close event and clears it. If the close
            // event is unset, the open sound plays every time.
            if (!interactCloseSoundEvent.IsNull && isOpened) { AudioManager.PlayOneShotAttached(interactCloseSoundEvent, gameObject); }
            else if(!interactSoundEvent.IsNull) { AudioManager.PlayOneShotAttached(interactSoundEvent, gameObject); }
            isOpened = !isOpened;
        }
        
        if (singleInteraction) { CanInteract = false; }
        if (onInteract != null)
        {
            // A nonzero delay hands the invoke to a coroutine; flipflopper is toggled only on the
            // immediate path.
            if (onInteractDelay != 0)
                StartCoroutine(TriggerOnInteractWithDelay(onInteractDelay));
            else
            {
                onInteract.Invoke_Safe();
                flipflopper = !flipflopper;
            }
        }
        if (destroyOnInteract)
        {
            CanInteract = false;
            Destroy(gameObject);
        }

        // Only start timer logic if it's configured correctly
        if (enableCooldown && timer >= cooldown)
        {
            // After the gate above, timer >= cooldown holds here, so each accepted interaction
            // restarts the countdown from 0.
            StartCoroutine(CooldownLogic());
        }
    }
    private IEnumerator CooldownLogic()
    {
        timer = 0;
        while (timer < cooldown)
        {
            timer += Time.deltaTime;
            yield return null;
        }
    }
    public bool RemoveReusable()
    {
        return removeReusableItem;
    }

    public override int GetKeyNum()
    {
        // Returns 0 whenever no key is needed, whatever keyNum holds.
        if (!needsKey)
            return 0;
        return keyNum;
    }

    public override void LockedInteract()
    {
        if (lockedInteractSound != null) { Debug.LogWarning(gameObject.name + " Still has audioclips. Change them out for fmod events", this); }
        if (!lockedInteractSoundEvent.IsNull) { AudioManager.PlayOneShotAttached(lockedInteractSoundEvent, gameObject); }
        onLockedInteract.Invoke_Safe();
    }

    public override bool IsLocked()
    {
        // Locked only when a key is required and the viewmodel controller does not report holding
        // that key number.
        return (needsKey && !GrabsiumViewmodelController.Instance.HasKeyNum(keyNum));
    }

    private IEnumerator TriggerOnInteractWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        onInteract.Invoke_Safe();
    }

        public override void ActivateOutline()
        {
            base.ActivateOutline();
            // With triggerOnHoverOnce false the flag never sets, so onHover fires on every
            // ActivateOutline call.
            if (!onHoverTriggered)
            {
            onHover?.Invoke_Safe();

            if (triggerOnHoverOnce)
                onHoverTriggered = true;
            }
  
        }

    }
