/*
 * Plays a one-time floor split. SplitRoom starts a sequence that slides frontSection along world
 * +x by expansionDistance with eased, jittered motion, then runs a short settling move that ends
 * exactly on the target. During expansion a parallel coroutine keeps issuing camera shakes while
 * the shared isShaking flag is true, and one stronger shake fires as settling starts. Events mark
 * the start, the end of expansion, the start of settling and the finish. isExpanding and
 * hasExpanded block re-entry until ResetFloor puts the section back.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class ThroneRoomSplit : MonoBehaviour
{
    [BoxGroup("Floor Section"), Tooltip("Front section of the floor that will move")]
    [SerializeField] private GameObject frontSection;
    
    [BoxGroup("Movement Settings"), Tooltip("How far the section moves away")]
    [SerializeField] private float expansionDistance = 8f;
    
    [BoxGroup("Movement Settings"), Tooltip("How long the split takes to fully expand")]
    [SerializeField] private float expansionTime = 1.5f;
    
    [BoxGroup("Movement Settings"), Tooltip("Controls the easing of the floor section movement")]
    [SerializeField] private AnimationCurve expansionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    
    /// <summary>
    /// World-unit size of the x jitter at the start of expansion; the y and z jitter are smaller
    /// fractions of it.
    /// </summary>
    [BoxGroup("Physics Simulation"), Tooltip("How much the floor piece shakes during movement")]
    [SerializeField] private float shakeIntensity = 0.05f;
    
    /// <summary>
    /// Acts as a constant multiplier on the expansion jitter; the fade over time comes from
    /// progress.
    /// </summary>
    [BoxGroup("Physics Simulation"), Tooltip("How quickly the shaking reduces as the floor expands")]
    [SerializeField] private float shakeDecrease = 0.8f;
    
    [BoxGroup("Camera Effects"), Tooltip("Enable/disable camera shake effects")]
    [SerializeField] private bool useCameraShake = true;
    
    [BoxGroup("Camera Effects"), Tooltip("Camera shake settings during the floor movement")]
    [SerializeField, ShowIf("useCameraShake"), Label("Main Expansion Phase")]
    private PerlinShake.Params expansionShakeParams;
    
    [BoxGroup("Camera Effects"), Tooltip("Number of shake iterations for expansion phase")]
    [SerializeField, ShowIf("useCameraShake"), Label("Expansion Phase Shake Count")]
    private int expansionShakeCount = 1;
    
    [BoxGroup("Camera Effects"), Tooltip("Camera shake settings when the floor piece settles")]
    [SerializeField, ShowIf("useCameraShake"), Label("Final Settling Phase")]
    private PerlinShake.Params settleShakeParams;
    
    [BoxGroup("Camera Effects"), Tooltip("Number of shake iterations for settling phase")]
    [SerializeField, ShowIf("useCameraShake"), Label("Settle Phase Shake Count")]
    private int settleShakeCount = 2;
    
    // Events
    [Foldout("Events"), Tooltip("Triggered when the floor begins to split") ]
    [SerializeField, Label("On Split Begin")] private UnityEvent onSplitBegin;
    
    [Foldout("Events"), Tooltip("Triggered when the floor section finishes moving")]
    [SerializeField, Label("On Expansion Complete")] private UnityEvent onExpansionComplete;
    
    [Foldout("Events"), Tooltip("Triggered when the floor begins its final settling")]
    [SerializeField, Label("On Settling Begin")] private UnityEvent onSettlingBegin;
    
    [Foldout("Events"), Tooltip("Triggered when the entire floor split sequence is complete")]
    [SerializeField, Label("On Split Complete")] private UnityEvent onSplitComplete;
    
    // Internal state
    private Vector3 initialPosition;
    /// <summary>
    /// True while the sequence runs; together with hasExpanded it stops SplitRoom from starting a
    /// second run.
    /// </summary>
    private bool isExpanding = false;
    private bool hasExpanded = false;
    /// <summary>
    /// Shared with ExpansionShake, which loops while this is true.
    /// </summary>
    private bool isShaking = false;
    
    private void Awake()
    {
        // Get initial positions
        if (frontSection != null)
        {
            initialPosition = frontSection.transform.position;
        }
        else
        {
            Debug.LogError("Floor section not assigned in ThroneRoomSplit!");
        }
    }
    
    [Button("Test Floor Split")]
    public void SplitRoom()
    {
        // Ignored while a split is running or after one has finished, until ResetFloor clears the
        // flags.
        if (!isExpanding && !hasExpanded)
        {
            StartCoroutine(SplitRoomCoroutine());
        }
    }
    
    private System.Collections.IEnumerator SplitRoomCoroutine()
    {
        isExpanding = true;
        
        // Signal split beginning
        onSplitBegin?.Invoke();
        
        // === EXPANSION PHASE === //
        
        // Start main shake during expansion
        isShaking = true;
        if (useCameraShake)
        {
            // Started without waiting, so the shakes run alongside the movement.
            StartCoroutine(ExpansionShake());
        }
        
        // Run expansion phase
        yield return StartCoroutine(ExpansionPhase());
        
        // End shake
        isShaking = false;
        // ExpansionShake sees the cleared flag only when its current wait ends, so one last shake
        // may still be playing here.
        onExpansionComplete?.Invoke();
        
        // === SETTLING PHASE === //
        onSettlingBegin?.Invoke();
        
        // Final strong shake
        if (useCameraShake && CameraShaker.Instance != null)
        {
            // A single shake, whose strength comes from settleShakeParams and settleShakeCount.
            var shake = new PerlinShake(settleShakeParams, settleShakeCount);
            CameraShaker.Shake(shake);
        }
        
        // Run settling phase
        yield return StartCoroutine(SettlingPhase());
        
        // Complete
        onSplitComplete?.Invoke();
        isExpanding = false;
        hasExpanded = true;
    }
    
    private System.Collections.IEnumerator ExpansionShake()
    {
        float elapsedTime = 0f;
        float shakeFrequency = 0.1f; // Trigger shake every 0.1 seconds
        
        while (isShaking)
        {
            // Apply a shake with decreasing intensity over time
            if (CameraShaker.Instance != null)
            {
                float expansionProgress = Mathf.Clamp01(elapsedTime / expansionTime);
                // The iteration count falls to half over the expansion and never below 1. Example:
                // with 4, progress 0 gives 4 and progress 1 gives 2; with 1, any progress above 0
                // floors to 0 and is raised to 1.
                int shakeCount = Mathf.Max(1, Mathf.FloorToInt(expansionShakeCount * (1 - expansionProgress * 0.5f)));
                
                // Create and apply a shake that slowly decreases in intensity
                float currentFrequency = shakeFrequency + (expansionProgress * 0.2f);
                var shake = new PerlinShake(expansionShakeParams, shakeCount);
                CameraShaker.Shake(shake);
                
                // The wait grows from 0.1 s to 0.3 s as progress goes from 0 to 1.
                yield return new WaitForSeconds(currentFrequency);
            }
            else
            {
                yield return new WaitForSeconds(shakeFrequency);
            }
            
            // Advances by the fixed 0.1 s rather than the actual wait, so expansionProgress runs
            // behind real elapsed time.
            elapsedTime += shakeFrequency;
        }
    }
    
    private System.Collections.IEnumerator ExpansionPhase()
    {
        float elapsedTime = 0f;
        // The target is measured from the position captured in Awake; the start is wherever the
        // section is now.
        Vector3 targetPos = initialPosition + Vector3.right * expansionDistance;
        Vector3 startPos = frontSection.transform.position;
        
        // Initial shake effect
        while (elapsedTime < expansionTime)
        {
            // Calculate normalized progress (0-1)
            float progress = elapsedTime / expansionTime;
            
            // Apply animation curve for easing
            float curvedProgress = expansionCurve.Evaluate(progress);
            
            // Calculate position with lerp
            Vector3 newPos = Vector3.Lerp(startPos, targetPos, curvedProgress);
            
            // Add shake that gradually decreases
            float currentShake = shakeIntensity * (1f - progress) * shakeDecrease;
            // The jitter fades linearly to zero; with the defaults it starts at 0.05 × 0.8 = 0.04
            // on x, half that on y and a fifth on z.
            Vector3 shakeOffset = new Vector3(
                Random.Range(-currentShake, currentShake),
                Random.Range(-currentShake * 0.5f, currentShake * 0.5f),
                Random.Range(-currentShake * 0.2f, currentShake * 0.2f)
            );
            
            // Apply position with shake
            frontSection.transform.position = newPos + shakeOffset;
            
            // Update timer
            elapsedTime += Time.deltaTime;
            // One step per frame; the loop can exit before curvedProgress reaches 1, and the
            // settling phase covers the rest.
            yield return null;
        }
    }
    
    private System.Collections.IEnumerator SettlingPhase()
    {
        // Final position
        Vector3 targetPos = initialPosition + Vector3.right * expansionDistance;
        // Starts from where expansion stopped, including that frame's jitter offset.
        Vector3 startPos = frontSection.transform.position;
        
        // Settling duration
        float settlingDuration = 0.5f;
        float elapsedTime = 0f;
        
        // Subtle final shake and settle
        while (elapsedTime < settlingDuration)
        {
            float progress = elapsedTime / settlingDuration;
            
            // Small minimal shake during settle
            float currentShake = shakeIntensity * 0.3f * (1f - progress);
            // Settling jitter starts at 30% of shakeIntensity and fades to zero over the fixed 0.5
            // s.
            Vector3 shakeOffset = new Vector3(
                Random.Range(-currentShake, currentShake),
                Random.Range(-currentShake, currentShake) * 0.5f,
                Random.Range(-currentShake, currentShake) * 0.2f
            );
            
            // Final position with minimal shake
            Vector3 newPos = Vector3.Lerp(startPos, targetPos, progress);
            frontSection.transform.position = newPos + shakeOffset;
            
            // Update timer
            elapsedTime += Time.deltaTime;
            // After the loop the position is set exactly, removing any leftover jitter.
            yield return null;
        }
        
        // Set exact final position
        frontSection.transform.position = targetPos;
    }
    
    [Button("Reset Floor")]
    public void ResetFloor()
    {
        if (frontSection != null)
        {
            // Restores the position captured in Awake and clears both flags so SplitRoom can run
            // again.
            frontSection.transform.position = initialPosition;
        }
        
        hasExpanded = false;
        isExpanding = false;
    }
}
