using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Events;
using System.Collections;

public class FogTransitionAction : MonoBehaviour
{
    [Header("Volume Reference")]
    [SerializeField] private Volume fogVolume;
    
    [Header("Weight Settings")]
    [SerializeField] private float targetWeight = 1f;
    [SerializeField] private float lerpToTargetSpeed = 2f;
    [SerializeField] private float lerpToReturnSpeed = 1f;
    [SerializeField] private float returnWeight = 0f;
    [SerializeField] private float delayBeforeReturn = 0.5f;
    
    [Header("Events")]
    [SerializeField] UnityEvent onFogReachedTarget;
    
    private float originalWeight;
    /// <summary>
    /// Blocks retriggering and instant or reset changes while a transition runs.
    /// </summary>
    private bool isAnimating = false;

    void Start()
    {
        // If no volume is assigned, try to find one on this GameObject
        if (fogVolume == null)
        {
            fogVolume = GetComponent<Volume>();
        }
        
        if (fogVolume != null)
        {
            // Captured once here. ResetToOriginalWeight returns to this value.
            originalWeight = fogVolume.weight;
        }
        else
        {
            Debug.LogError("No Volume found! Please assign a Volume or add one to this GameObject.");
        }
    }

    /// <summary>
    /// Triggers the fog weight animation: lerps to target weight, invokes event, waits, then returns to original.
    /// </summary>
    [ContextMenu("Trigger Fog Effect")]
    public void TriggerFogEffect()
    {
        // A trigger during a run is ignored. Call StopAnimation first to restart.
        if (isAnimating || fogVolume == null) return;
        
        StartCoroutine(FogEffectCoroutine());
    }

    private IEnumerator FogEffectCoroutine()
    {
        // The rise starts from the volume's current weight, not from originalWeight. After the
        // loop the weight is set to the target exactly, and onFogReachedTarget fires before the
        // delay.
        isAnimating = true;
        
        // Phase 1: Lerp to target weight
        float startWeight = fogVolume.weight;
        float elapsedTimeStart = 0f;
        
        // Speed is in 1/seconds, so a speed of 2 gives a 0.5 s rise. SmoothStep eases both ends.
        while (elapsedTimeStart < 1f)
        {
            elapsedTimeStart += Time.deltaTime * lerpToTargetSpeed;
            float t = Mathf.Clamp01(elapsedTimeStart);
            
            // Smooth curve for organic transition
            t = Mathf.SmoothStep(0f, 1f, t);
            
            fogVolume.weight = Mathf.Lerp(startWeight, targetWeight, t);
            yield return null;
        }
        
        // Ensure we hit the target exactly
        fogVolume.weight = targetWeight;
        
        // Trigger the event
        onFogReachedTarget?.Invoke();
        
        // Wait before returning
        if (delayBeforeReturn > 0f)
        {
            // WaitForSeconds uses scaled time, like the lerps.
            yield return new WaitForSeconds(delayBeforeReturn);
        }
        
        // Phase 2: Lerp back to return weight (usually 0)
        float elapsedTimeEnd = 0f;
        
        // The return always starts from targetWeight, even if something else changed the weight
        // during the delay.
        while (elapsedTimeEnd < 1f)
        {
            elapsedTimeEnd += Time.deltaTime * lerpToReturnSpeed;
            float t = Mathf.Clamp01(elapsedTimeEnd);
            
            // Smooth curve for organic transition
            t = Mathf.SmoothStep(0f, 1f, t);
            
            fogVolume.weight = Mathf.Lerp(targetWeight, returnWeight, t);
            yield return null;
        }
        
        // Ensure we end at return weight
        fogVolume.weight = returnWeight;
        // Cleared only after the final weight is written, so instant and reset calls are blocked
        // until then.
        isAnimating = false;
    }

    /// <summary>
    /// Sets the return weight that the fog will lerp back to after reaching target weight
    /// </summary>
    /// <param name="newReturnWeight">The weight to return to (0-1)</param>
    public void SetReturnWeight(float newReturnWeight)
    {
        returnWeight = Mathf.Clamp01(newReturnWeight);
    }

    /// <summary>
    /// Sets a new target weight for the fog
    /// </summary>
    /// <param name="newTargetWeight">The new target weight (0-1)</param>
    public void SetTargetWeight(float newTargetWeight)
    {
        targetWeight = Mathf.Clamp01(newTargetWeight);
    }

    /// <summary>
    /// Instantly sets the fog weight without animation
    /// </summary>
    /// <param name="weight">The weight to set instantly (0-1)</param>
    public void SetWeightInstant(float weight)
    {
        // Ignored while animating, so the coroutine's next frame cannot overwrite the value.
        if (!isAnimating && fogVolume != null)
        {
            fogVolume.weight = Mathf.Clamp01(weight);
        }
    }

    /// <summary>
    /// Resets the fog to its original weight
    /// </summary>
    [ContextMenu("Reset Weight")]
    public void ResetToOriginalWeight()
    {
        if (!isAnimating && fogVolume != null)
        {
            fogVolume.weight = originalWeight;
        }
    }

    /// <summary>
    /// Stops any ongoing fog animation
    /// </summary>
    public void StopAnimation()
    {
        if (isAnimating)
        {
            // This stops every coroutine on this component and leaves the weight wherever the run
            // was.
            StopAllCoroutines();
            isAnimating = false;
        }
    }

    /// <summary>
    /// Runs on inspector edits. The 0.1 minimum speed keeps each phase to at most 10 seconds.
    /// </summary>
    void OnValidate()
    {
        // Ensure values are valid in inspector
        targetWeight = Mathf.Clamp01(targetWeight);
        returnWeight = Mathf.Clamp01(returnWeight);
        lerpToTargetSpeed = Mathf.Max(0.1f, lerpToTargetSpeed);
        lerpToReturnSpeed = Mathf.Max(0.1f, lerpToReturnSpeed);
        delayBeforeReturn = Mathf.Max(0f, delayBeforeReturn);
    }
}
