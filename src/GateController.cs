/*
 * Raises a gate object by a fixed height in three timed phases driven from one coroutine: a
 * struggle phase that jitters it in place, a main rise that follows riseCurve, and a one-second
 * lock phase that settles it at the top. RaiseGateSequence runs each phase by yielding on a nested
 * coroutine and fires a UnityEvent at each boundary. When camera shake is on, separate loops keep
 * sending PerlinShake requests to CameraShaker while the shared isShaking flag stays set, and the
 * sequence clears that flag as each phase ends. The gate can be raised only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;

public class GateController : MonoBehaviour
{
    [BoxGroup("Gate Movement")]
    [Tooltip("How high the gate will rise (in meters)")]
    [SerializeField] private float riseHeight = 3f;
    
    [BoxGroup("Gate Movement")]
    [Tooltip("How long the gate takes to rise (in seconds)")]
    [SerializeField] private float riseTime = 8f;
    
    [BoxGroup("Gate Movement")]
    [Tooltip("Controls the easing of the gate movement")]
    [SerializeField] private AnimationCurve riseCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    
    [BoxGroup("Physics Simulation")]
    [Tooltip("Time spent in the initial struggle phase (in seconds)")]
    [SerializeField] private float initialResistance = 2.5f;
    
    [BoxGroup("Physics Simulation")]
    [Tooltip("How much the gate shakes to simulate weight")]
    [SerializeField] private float shakeIntensity = 0.05f;
    
    [BoxGroup("Physics Simulation")]
    [Tooltip("How quickly the shaking reduces as the gate rises")]
    [SerializeField] private float shakeDecrease = 0.8f;
    
    [BoxGroup("Camera Effects")]
    [Tooltip("Enable/disable camera shake effects")]
    [SerializeField] private bool useCameraShake = true;
    
    [BoxGroup("Camera Effects")]
    [ShowIf("useCameraShake")]
    [Label("Initial Resistance Phase")]
    [Tooltip("Camera shake settings for when the gate first tries to move")]
    [SerializeField] private PerlinShake.Params initialShakeParams;
    
    [BoxGroup("Camera Effects")]
    [ShowIf("useCameraShake")]
    [Label("Initial Phase Shake Count")]
    [Tooltip("Number of shake iterations for initial phase")]
    [SerializeField] private int initialShakeCount = 1;
    
    [BoxGroup("Camera Effects")]
    [ShowIf("useCameraShake")]
    [Label("Main Rising Phase")]
    [Tooltip("Camera shake settings during the main gate rise")]
    [SerializeField] private PerlinShake.Params risingShakeParams;
    
    [BoxGroup("Camera Effects")]
    [ShowIf("useCameraShake")]
    [Label("Rising Phase Shake Count")]
    [Tooltip("Number of shake iterations for rising phase")]
    [SerializeField] private int risingShakeCount = 1;
    
    [BoxGroup("Camera Effects")]
    [ShowIf("useCameraShake")]
    [Label("Final Lock Phase")]
    [Tooltip("Camera shake settings when the gate locks in position")]
    [SerializeField] private PerlinShake.Params lockShakeParams;
    
    [BoxGroup("Camera Effects")]
    [ShowIf("useCameraShake")]
    [Label("Lock Phase Shake Count")]
    [Tooltip("Number of shake iterations for lock phase")]
    [SerializeField] private int lockShakeCount = 1;
    
    [Foldout("Events")]
    [Label("On Mechanism Engaged")]
    [Tooltip("Triggered when the gate first begins to move")]
    [SerializeField] private UnityEngine.Events.UnityEvent onMechanismEngaged;
    
    [Foldout("Events")]
    [Label("On Initial Struggle Complete")]
    [Tooltip("Triggered when the gate finishes its initial struggle phase")]
    [SerializeField] private UnityEngine.Events.UnityEvent onInitialStruggleComplete;
    
    [Foldout("Events")]
    [Label("On Main Rising Begin")]
    [Tooltip("Triggered when the gate begins its main rising movement")]
    [SerializeField] private UnityEngine.Events.UnityEvent onMainRisingBegin;
    
    [Foldout("Events")]
    [Label("On Main Rising Complete")]
    [Tooltip("Triggered when the gate finishes its main rising phase")]
    [SerializeField] private UnityEngine.Events.UnityEvent onMainRisingComplete;
    
    [Foldout("Events")]
    [Label("On Locking Begin")]
    [Tooltip("Triggered when the gate begins locking into position")]
    [SerializeField] private UnityEngine.Events.UnityEvent onLockingBegin;
    
    [Foldout("Events")]
    [Label("On Gate Movement Complete")]
    [Tooltip("Triggered when the entire gate movement sequence is complete")]
    [SerializeField] private UnityEngine.Events.UnityEvent onGateMovementComplete;

    /// <summary>
    /// Captured in Awake; the rise and lock phases measure height from here, not from wherever the
    /// gate sits when RaiseGate is called.
    /// </summary>
    private Vector3 initialPosition;
    /// <summary>
    /// isRising blocks overlapping runs while the sequence is active, and hasRisen blocks every
    /// later run once it finishes, so calling RaiseGate again never resets the gate.
    /// </summary>
    private bool isRising;
    private bool hasRisen;
    /// <summary>
    /// Read by the camera shake loops on each iteration; the sequence sets it before starting a
    /// loop and clears it to end that loop.
    /// </summary>
    private bool isShaking;

    private void Awake()
    {
        initialPosition = transform.position;
    }

    /// <summary>
    /// The Button attribute also exposes this in the inspector for testing; calls while rising or
    /// after the gate has risen do nothing.
    /// </summary>
    [Button("Test Gate Movement")]
    public void RaiseGate()
    {
        if (!isRising && !hasRisen)
        {
            StartCoroutine(RaiseGateSequence());
        }
    }

    private IEnumerator RaiseGateSequence()
    {
        isRising = true;
        
        // Initial trigger
        onMechanismEngaged?.Invoke();
        
        // Start continuous initial struggle shake
        isShaking = true;
        // The shake loop is started, not awaited, so it runs alongside the struggle phase until
        // isShaking is cleared.
        if (useCameraShake) StartCoroutine(InitialStruggleShake());
        
        // Simulate weighted start - struggle a bit first
        yield return StartCoroutine(InitialStrugglePhase());
        
        // Stop initial shake
        isShaking = false;
        onInitialStruggleComplete?.Invoke();
        
        // Fixed pause between struggle and main rise, independent of the inspector timings.
        yield return new WaitForSeconds(0.2f);
        
        // Begin main rising movement
        onMainRisingBegin?.Invoke();
        
        // Start continuous rising shake
        isShaking = true;
        if (useCameraShake) StartCoroutine(MainRisingShake());
        
        // Rise with easing
        yield return StartCoroutine(MainRisingPhase());
        
        // Stop main rising shake
        isShaking = false;
        onMainRisingComplete?.Invoke();
        
        // Lock in position
        onLockingBegin?.Invoke();
        
        // Final lock shake (single, no continuous)
        if (useCameraShake && CameraShaker.Instance != null)
        {
            // The lock shake is sent once rather than looped, so it plays as the lock phase
            // begins.
            CameraShaker.Shake(new PerlinShake(lockShakeParams, lockShakeCount));
        }
        
        yield return StartCoroutine(LockInPositionPhase());
        
        onGateMovementComplete?.Invoke();
        
        // The flags change only after onGateMovementComplete, so listeners of that event still see
        // the gate as rising.
        isRising = false;
        hasRisen = true;
    }

    private IEnumerator InitialStruggleShake()
    {
        // Sends a new shake about every 0.2 seconds; the flag is checked only between waits.
        while (isShaking)
        {
            if (CameraShaker.Instance != null)
            {
                CameraShaker.Shake(new PerlinShake(initialShakeParams, initialShakeCount));
            }
            
            yield return new WaitForSeconds(0.2f); // Continuous shake with small delay
        }
    }

    private IEnumerator MainRisingShake()
    {
        // Shakes get fewer and further apart as the gate rises
        float elapsedTime = 0f;
        float shakeFrequency = 0.2f;
        
        while (isShaking)
        {
            if (CameraShaker.Instance != null)
            {
                // Calculate shake intensity multiplier based on rise progress
                float riseProgress = Mathf.Clamp01(elapsedTime / riseTime);
                // The count falls linearly toward 30% of risingShakeCount as progress reaches 1,
                // never below 1. With 10 at progress 0.5: 10 × (1 − 0.35) = 6.5, floored to 6.
                // With the default of 1, any progress above 0 floors to 0 and Max lifts it back to
                // 1.
                int dynamicShakeCount = Mathf.Max(1, Mathf.FloorToInt(risingShakeCount * (1f - riseProgress * 0.7f)));
                
                // Adjust frequency based on progress
                float dynamicFrequency = shakeFrequency + (riseProgress * 0.3f);
                
                CameraShaker.Shake(new PerlinShake(risingShakeParams, dynamicShakeCount));
                // The wait grows from 0.2 to 0.5 seconds across the rise, for example 0.35 seconds
                // at progress 0.5.
                yield return new WaitForSeconds(dynamicFrequency);
            }
            else
            {
                yield return new WaitForSeconds(shakeFrequency);
            }
            
            // elapsedTime advances by the fixed 0.2 each iteration, not by the wait just used, so
            // riseProgress counts iterations: with riseTime 8 it reaches 1 after 40 of them.
            elapsedTime += shakeFrequency;
        }
    }

    private IEnumerator InitialStrugglePhase()
    {
        // Jitter is applied around the position held at the start of this phase, and the gate is
        // returned there afterwards.
        Vector3 startPos = transform.position;
        float struggleDuration = initialResistance;
        float elapsedTime = 0f;
        
        while (elapsedTime < struggleDuration)
        {
            float struggleProgress = elapsedTime / struggleDuration;
            
            // Add physics-based shaking during struggle
            float currentShakeIntensity = shakeIntensity * (1 - (struggleProgress / 2));
            // Intensity falls linearly from the full shakeIntensity to half of it; with 0.05,
            // halfway through gives 0.05 × 0.75 = 0.0375. Vertical and depth offsets are half and
            // a fifth of the sideways range.
            Vector3 shakeOffset = new Vector3(
                Random.Range(-currentShakeIntensity, currentShakeIntensity),
                Random.Range(-currentShakeIntensity, currentShakeIntensity) * 0.5f,
                Random.Range(-currentShakeIntensity, currentShakeIntensity) * 0.2f
            );
            
            transform.position = startPos + shakeOffset;
            // Driven by frame time, so the phase lasts about initialResistance seconds; a value of
            // 0 or less skips the loop.
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        // Restores the exact start position so the main rise begins with no leftover offset.
        transform.position = startPos;
    }

    private IEnumerator MainRisingPhase()
    {
        float elapsedTime = 0f;
        
        while (elapsedTime < riseTime)
        {
            float progress = elapsedTime / riseTime;
            // progress stays below 1 inside the loop, so the last frame's height comes from the
            // curve just short of its end; the lock phase then places the gate at the full
            // riseHeight.
            float curveValue = riseCurve.Evaluate(progress);
            
            // Calculate main rising position
            Vector3 targetPos = initialPosition + Vector3.up * (riseHeight * curveValue);
            
            // Add decreasing shake as gate rises (simulating less resistance as it gains momentum)
            float currentShakeIntensity = shakeIntensity * (1 - progress) * shakeDecrease;
            // Shake fades linearly to zero over the rise and is scaled by shakeDecrease: with 0.05
            // and 0.8 it starts at 0.04 and is 0.02 halfway.
            Vector3 shakeOffset = new Vector3(
                Random.Range(-currentShakeIntensity, currentShakeIntensity),
                Random.Range(-currentShakeIntensity * 0.5f, currentShakeIntensity * 0.5f),
                Random.Range(-currentShakeIntensity * 0.2f, currentShakeIntensity * 0.2f)
            );
            
            transform.position = targetPos + shakeOffset;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator LockInPositionPhase()
    {
        // Settle and lock in position
        Vector3 finalPosition = initialPosition + Vector3.up * riseHeight;
        // Fixed one-second settle, not exposed in the inspector.
        float lockDuration = 1.0f;
        float elapsedTime = 0f;
        
        while (elapsedTime < lockDuration)
        {
            float progress = elapsedTime / lockDuration;
            
            // Settle into final position with minimal shake
            float currentShakeIntensity = shakeIntensity * 0.3f * (1 - progress);
            // Starts at 30% of shakeIntensity, 0.015 with the default 0.05, and fades to zero by
            // the end of the second.
            Vector3 shakeOffset = new Vector3(
                Random.Range(-currentShakeIntensity, currentShakeIntensity),
                Random.Range(-currentShakeIntensity, currentShakeIntensity) * 0.5f,
                Random.Range(-currentShakeIntensity, currentShakeIntensity) * 0.2f
            );
            
            transform.position = finalPosition + shakeOffset;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        // Snaps to the exact top so no jitter offset remains when completion is reported.
        transform.position = finalPosition;
    }
}
