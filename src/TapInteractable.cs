/*
 * A tap that, when interacted with, plays a valve animation and, after a delay, toggles water
 * flow. While on, Update moves a water level and its visual object each frame until a limit is
 * reached, which fires an event, stops the looping sounds and turns the tap off. maxWaterLevel
 * serves as the ceiling when filling and as the floor when draining. Interact disables further
 * interaction, and nothing in this class sets CanInteract back to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapInteractable : Interactable
{
    [SerializeField]
    private float animTimeMult = 0.625f;

    [SerializeField]
    private float valveVolume = 1f;

    [Header("Valve vars")]

    private Animator animator;

    [SerializeField]
    private AudioClip valveSound;

    [Header("Water vars")]
    //Water fill speed velocity
    [SerializeField]
    private float waterFillSpeed;

    [SerializeField]
    private float maxWaterLevel;

    /// <summary>
    /// Tracks height in the same units the water object moves, since both advance by waterFillSpeed
    /// times deltaTime each frame.
    /// </summary>
    [SerializeField]
    private float currentWaterLevel;

    //This is essentially the 'Current' water level.
    //It is moved up and down.
    [SerializeField]
    private GameObject waterObject;

    [SerializeField]
    private AudioClip waterFillSound;
    
    [SerializeField]
    private AudioClip waterDrainSound;

    [SerializeField]
    private AudioClip tapInteractSound;
    
    [SerializeField]
    private float waterFillVolume = 1f;
    
    [SerializeField]
    private float waterDrainVolume = 1f;
    
    [SerializeField]
    private float tapInteractVolume = 1f;

    /// <summary>
    /// When true, the level moves while at or above maxWaterLevel and stops at or below it, so
    /// waterFillSpeed must be negative for the level to fall.
    /// </summary>
    [SerializeField]
    private bool drainInsteadOfFill;

    private bool isOn = false;
    
    public UnityEngine.Events.UnityEvent onInteract;
    public UnityEngine.Events.UnityEvent onWaterReachTop;
    public UnityEngine.Events.UnityEvent onWaterDrained;
    public override void Interact()
    {
        base.Interact();
        if (this.tapInteractSound != null)
        {
            // This looping sound plays until ValveTurnDelay removes it once the turn delay has
            // passed.
            SoundManager.Instance.PlayLoopingAudioOnLocation(this.tapInteractSound, transform.position, this.tapInteractVolume, 500f, 1f);
        }
        ToggleTap();
        CanInteract = false;
        onInteract.Invoke();
    }
    void Start()
    {
        // Without an animator only an error is logged; the other animator calls check for null, so
        // the tap still toggles water.
        if(gameObject.GetComponent<Animator>() != null)
        {
            animator = gameObject.GetComponent<Animator>();
            UpdateAnimMult();
            return;
        }
        Debug.LogError("missing animator component on object");
    }

    void Update()
    {

        if(isOn)
        {
            HandleWaterlevel();
        }
            
    }

    void UpdateAnimMult()
    {
        if(animator != null)
            animator.SetFloat("Speed", animTimeMult);
    }

    void ToggleTap()
    {

        // The coroutine flips isOn after the delay, so the water does not move while the valve
        // animation plays.
        StartCoroutine(ValveTurnDelay());

        if(animator != null)
        {
            UpdateAnimMult();
            animator.SetTrigger("Turn");
        }


    }
    IEnumerator ValveTurnDelay()
    {
        // A zero multiplier would make this wait infinite, and the flow would never toggle.
        yield return new WaitForSeconds(1/animTimeMult);
        if (tapInteractSound != null)
        {
            SoundManager.Instance.RemoveLoopingSound(tapInteractSound);
        }
        isOn = !isOn;

        if(isOn && waterFillSound != null && drainInsteadOfFill == false)
        {
            SoundManager.Instance.PlayLoopingAudioOnLocation(waterFillSound, transform.position, waterFillVolume, 500f, 1f);
        }
        if (isOn && waterDrainSound != null && drainInsteadOfFill == true)
        {
            SoundManager.Instance.PlayLoopingAudioOnLocation(waterDrainSound, transform.position, waterDrainVolume, 500f, 1f);
        }
        // Turning off clears both water loops, whichever mode is set.
        if (isOn==false)
        {
            RemoveLoopingTapSounds();
        }
    }

    void RemoveLoopingTapSounds()
    {
        // Removing both clips covers either mode without checking drainInsteadOfFill.
        SoundManager.Instance.RemoveLoopingSound(waterDrainSound);
        SoundManager.Instance.RemoveLoopingSound(waterFillSound);
    }

    //moved up and down based on state

    void HandleWaterlevel()
    {
        if(drainInsteadOfFill == false)
        {
            // Example: level 0, max 2, speed 1; after about two seconds of frames the level
            // reaches 2, the block below fires onWaterReachTop once and sets isOn false, and
            // Update stops moving the water.
            if (currentWaterLevel <= maxWaterLevel)
            {
                currentWaterLevel += waterFillSpeed * Time.deltaTime;

                if(waterObject != null)
                    waterObject.transform.localPosition += (new Vector3(0, waterFillSpeed, 0)) * Time.deltaTime;
                else
                    Debug.LogError("WaterObject is missing reference");
                
            }

            if (currentWaterLevel >= maxWaterLevel)
            {
                onWaterReachTop.Invoke();
                RemoveLoopingTapSounds();
                isOn = false;
            }
        }
        if(drainInsteadOfFill == true)
        {
            // Draining reuses the fill step; with speed -1, level 3 and max 1, the level falls for
            // about two seconds before onWaterDrained fires.
            if (currentWaterLevel >= maxWaterLevel)
            {
                currentWaterLevel += waterFillSpeed * Time.deltaTime;

                if(waterObject != null)
                    waterObject.transform.localPosition += (new Vector3(0, waterFillSpeed, 0)) * Time.deltaTime;
                else
                    Debug.LogError("WaterObject is missing reference");

            }

            if (currentWaterLevel <= maxWaterLevel)
            {
                onWaterDrained.Invoke();
                RemoveLoopingTapSounds();
                isOn = false;
            }
        }

    }
}
