using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

/// <summary>
/// Attach this to objects that use StudioEventEmitter to enable distance culling and instance management.
/// </summary>
public class FMODEmitterCulling : MonoBehaviour
{
    #region Static Lists
    // Static lists to track all emitters and playing emitters for efficient management
    public static List<FMODEmitterCulling> allEmitters = new List<FMODEmitterCulling>();
    /// <summary>
    /// Holds only emitters started through PlayAudio. StopAudio and OnDisable remove them, so
    /// membership matches isPlaying.
    /// </summary>
    public static List<FMODEmitterCulling> playingEmitters = new List<FMODEmitterCulling>();
    #endregion

    #region Serialized Fields
    [Header("Culling Configuration")]
    public CullingSettings settings = new CullingSettings();
    
    [Header("Priority Settings")]
    [Tooltip("Higher priority sounds are more likely to play when at max instances")]
    [Range(0, 100)]
    public int priority = 50;
    
    [Tooltip("Force this emitter to always play regardless of instance limits")]
    public bool alwaysPlay = false;
    
    [Header("Debug")]
    public bool showDebugInfo = false;
    public bool drawGizmos = false;
    #endregion

    #region Private Fields
    /// <summary>
    /// Shared by every emitter. An emitter enabled or updated while it is null looks it up, and no
    /// emitter looks again once it is set.
    /// </summary>
    private static Transform listenerTransform;
    /// <summary>
    /// The first Awake creates it and later ones reuse it. A destroyed manager compares equal to
    /// null under Unity's overloaded ==, so the next Awake creates a new one.
    /// </summary>
    private static FMODCullingManager cullingManager;
    
    private StudioEventEmitter eventEmitter;
    private Transform cachedTransform;
    
    public bool isPlaying = false;
    public bool shouldPlay = false;
    /// <summary>
    /// Stays at float.MaxValue until the first UpdateCulling. GetPriorityScore returns 0 for that
    /// value.
    /// </summary>
    private float currentDistanceSqr = float.MaxValue;
    
    // Cached values for performance
    private float activationDistanceSqr;
    /// <summary>
    /// The squared limits are set only in Awake and SetCullingDistance. Editing settings directly
    /// at runtime leaves them unchanged.
    /// </summary>
    private float cullingDistanceSqr;
    #endregion

    #region Unity Lifecycle
    void Awake()
    {
        // Cache components
        eventEmitter = GetComponent<StudioEventEmitter>();
        cachedTransform = transform;
        
        // Validate emitter exists
        if (eventEmitter == null)
        {
            Debug.LogError($"FMODEmitterCulling: No StudioEventEmitter found on {gameObject.name}");
            // A component disabled in Awake does not get OnEnable, so this emitter never joins
            // allEmitters. The distance and manager set-up below is skipped.
            enabled = false;
            return;
        }
        
        // Pre-calculate squared distances for performance
        activationDistanceSqr = settings.activationDistance * settings.activationDistance;
        cullingDistanceSqr = settings.cullingDistance * settings.cullingDistance;
        
        // Initialize culling manager if needed
        if (cullingManager == null)
        {
            GameObject managerGO = new GameObject("FMOD Culling Manager");
            cullingManager = managerGO.AddComponent<FMODCullingManager>();
        }
    }

    void OnEnable()
    {
        // Add to all emitters list
        allEmitters.Add(this);
        
        // Find listener if not cached
        if (listenerTransform == null)
        {
            // Try camera first (most common)
            Camera mainCam = Camera.main;
            // The main camera wins over an AudioListener. If neither exists yet, the listener
            // stays null until a later lookup finds one.
            if (mainCam != null)
            {
                listenerTransform = mainCam.transform;
            }
            else
            {
                // Fallback to AudioListener
                AudioListener listener = FindObjectOfType<AudioListener>();
                if (listener != null)
                {
                    listenerTransform = listener.transform;
                }
            }
        }
    }

    void OnDisable()
    {
        // Remove from lists
        allEmitters.Remove(this);
        // Removing an emitter that is not in a list does nothing, so both lists are cleared
        // without checks. StopAudio's own Remove is then a no-op.
        playingEmitters.Remove(this);
        
        // Stop audio if playing
        if (isPlaying)
        {
            StopAudio();
        }
    }
    #endregion

    #region Culling Logic
    /// <summary>
    /// Called by culling manager to update culling state
    /// </summary>
    public void UpdateCulling()
    {
        // With no listener this returns early, so shouldPlay and the distance keep their last
        // values.
        if (listenerTransform == null) FindListener();
        if (listenerTransform == null || eventEmitter == null) return;
        
        // Calculate squared distance (faster than regular distance)
        Vector3 listenerPos = listenerTransform.position;
        Vector3 emitterPos = cachedTransform.position;
        // Distances are compared squared against the squared limits. This gives the same result as
        // comparing real distances, because both sides are non-negative.
        currentDistanceSqr = (listenerPos - emitterPos).sqrMagnitude;
        
        // Determine if we should play
        shouldPlay = currentDistanceSqr <= activationDistanceSqr;
        
        // Stop audio if we're beyond culling distance
        if (currentDistanceSqr > cullingDistanceSqr && isPlaying)
        {
            // Between activation and culling distance, a playing emitter keeps playing while
            // shouldPlay is false. For example, with activation 20 and culling 30, an emitter at
            // 25 stays on but is not requested.
            StopAudio();
            shouldPlay = false;
        }
        
        // Debug output
        if (showDebugInfo)
        {
            float distance = Mathf.Sqrt(currentDistanceSqr);
            Debug.Log($"{gameObject.name}: Distance={distance:F1}, ShouldPlay={shouldPlay}, Playing={isPlaying}, Priority={priority}");
        }
    }

    private static void FindListener()
    {
        Camera mainCam = Camera.main;
        if (mainCam != null)
        {
            listenerTransform = mainCam.transform;
            return;
        }
        AudioListener listener = FindObjectOfType<AudioListener>();
        if (listener != null) listenerTransform = listener.transform;
    }
    #endregion

    #region Play/Stop Control
    /// <summary>
    /// Start audio playback with tracking
    /// </summary>
    public void PlayAudio()
    {
        // Repeated calls while playing do nothing, so Play is never issued twice.
        if (!isPlaying && eventEmitter != null)
        {
            eventEmitter.Play();
            isPlaying = true;
            
            // Track in playing list
            if (!playingEmitters.Contains(this))
            {
                // The Contains check keeps a single entry even if isPlaying and the list ever
                // disagree.
                playingEmitters.Add(this);
            }
        }
    }

    /// <summary>
    /// Stop audio playback with cleanup
    /// </summary>
    public void StopAudio()
    {
        if (isPlaying && eventEmitter != null)
        {
            eventEmitter.Stop();
            isPlaying = false;
            
            // Remove from playing list
            playingEmitters.Remove(this);
        }
    }
    #endregion

    #region Public Utilities
    /// <summary>
    /// Set culling distances at runtime (updates squared values)
    /// </summary>
    public void SetCullingDistance(float activation, float culling)
    {
        settings.activationDistance = activation;
        settings.cullingDistance = culling;
        
        // Update squared values
        activationDistanceSqr = activation * activation;
        // Negative inputs square to positive limits.
        cullingDistanceSqr = culling * culling;
    }

    /// <summary>
    /// Set priority at runtime
    /// </summary>
    public void SetPriority(int newPriority)
    {
        // Kept to 0–100 to match the inspector Range. The score formula assumes this range.
        priority = Mathf.Clamp(newPriority, 0, 100);
    }

    /// <summary>
    /// Check if emitter is within activation range
    /// </summary>
    public bool IsInRange()
    {
        // Reflects the last UpdateCulling, not the current position.
        return shouldPlay;
    }

    /// <summary>
    /// Check if emitter is currently playing
    /// </summary>
    public bool IsPlaying()
    {
        return isPlaying;
    }
    
    /// <summary>
    /// Get the current distance to listener (for manager sorting)
    /// </summary>
    public float GetDistanceToListener()
    {
        if (listenerTransform == null) return float.MaxValue;
        // Before the first update this is sqrt(float.MaxValue), about 1.8e19.
        return Mathf.Sqrt(currentDistanceSqr);
    }
    
    /// <summary>
    /// Get priority score for manager (combines priority and distance)
    /// </summary>
    public float GetPriorityScore()
    {
        // Example: priority 50 at distance 10 gives distanceSqr 100 and distanceScore 1/1.1 ≈
        // 0.909, so the score is 0.15 + 0.636 ≈ 0.786. Without alwaysPlay the score never exceeds
        // 1. alwaysPlay multiplies it by 1000.
        if (currentDistanceSqr == float.MaxValue) return 0f;
        
        // Normalize distance to 0-1 range (closer = higher value)
        float distanceScore = 1f / (1f + currentDistanceSqr * 0.001f);
        
        // Combine priority (0-100) with distance score
        return ((priority / 100f) * 0.3f + distanceScore * 0.7f) * (alwaysPlay ? 1000f : 1f);
    }
    #endregion

    #region Debug Visualization
    void OnDrawGizmosSelected()
    {
        // Drawn only while selected and only with drawGizmos on. The spheres use the real
        // (unsquared) radii.
        if (!drawGizmos) return;
        
        // Draw activation distance
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, settings.activationDistance);
        
        // Draw culling distance
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, settings.cullingDistance);
    }
    #endregion
}
