using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// Links gaze detection with FMOD audio, controlling volume based on player's view
/// </summary>
public class GazeResponsiveAudioController : MonoBehaviour
{
    [BoxGroup("Audio Configuration")]
    [Tooltip("The FMOD audio event to play")]
    public EventReference audioEvent;
    
    [BoxGroup("Audio Configuration")]
    [Label("Volume Transition Speed")]
    [Tooltip("How quickly the volume transitions (higher = faster)")]
    [Range(1f, 10f)]
    [OnValueChanged("ValidateAngleValues")]
    public float volumeTransitionSpeed = 3f;
    
    [BoxGroup("Distance Settings")]
    [Label("Max Hearing Distance")]
    [Tooltip("Maximum distance at which the audio can be heard")]
    [MinValue(0.1f)]
    public float maxDistance = 20f;
    
    [BoxGroup("Angle Settings")]
    [InfoBox("The angle settings control when the audio starts to fade out based on player's view")]
    [Label("Full Volume Angle")]
    [Tooltip("The angle at which volume starts to decrease (0-180)")]
    [Range(0f, 180f)]
    [OnValueChanged("ValidateAngleValues")]
    public float fullVolumeAngle = 30f;
    
    [BoxGroup("Angle Settings")]
    [Label("Zero Volume Angle")]
    [Tooltip("The angle at which volume reaches zero (0-180)")]
    [Range(0f, 180f)]
    [OnValueChanged("ValidateAngleValues")]
    public float zeroVolumeAngle = 120f;
    
    [BoxGroup("Line of Sight")]
    [Label("Require Line of Sight")]
    [Tooltip("Should the audio play only when the object is visible?")]
    public bool requireLineOfSight = true;
    
    [BoxGroup("Line of Sight")]
    [Label("Detection Layers")]
    [Tooltip("Layer mask for line of sight checks")]
    [ShowIf("requireLineOfSight")]
    public LayerMask lineOfSightMask = ~0;
    
    [Foldout("Debug Options")]
    [SerializeField]
    [Label("Show Debug Rays")]
    [Tooltip("Visualize ray direction in Scene view")]
    private bool showDebugRays = false;
    
    [Foldout("Debug Options")]
    [SerializeField]
    [Label("Show Debug Info")]
    [Tooltip("Log volume information to console")]
    private bool showDebugInfo = false;
    
    // Private variables
    private Camera playerCamera;
    private EventInstance audioInstance;
    private bool isInitialized = false;
    private float currentVolumeMultiplier = 0f;
    private float targetVolumeMultiplier = 0f;
    private Transform targetTransform;
    private bool instanceCreated = false;
    
    private void Start()
    {
        // Get the main camera
        playerCamera = Camera.main;
        // Returning here leaves isInitialized false, so Update does nothing for the rest of the
        // object's life.
        if (playerCamera == null)
        {
            Debug.LogError("Main Camera not found! Make sure there's a camera tagged as MainCamera.", this);
            return;
        }
        
        // The target is this transform
        targetTransform = transform;
        
        // Create the audio instance
        if (audioEvent.IsNull)
        {
            Debug.LogError("Audio event is not set!", this);
            return;
        }
        
        audioInstance = AudioManager.CreateEventInstance(audioEvent);
        
        // Set initial volume to 0 and start playing
        audioInstance.setVolume(0f);
        // The instance plays from the start at volume 0 and is never stopped here. Audibility
        // comes only from the volume set each frame.
        audioInstance.start();
        instanceCreated = true;
        
        isInitialized = true;
    }
    
    private void Update()
    {
        // Volume eases with t = deltaTime × speed. At 60 fps and speed 3, t is 0.05, so each frame
        // closes 5% of the gap, and the rate depends on frame rate.
        if (!isInitialized || !instanceCreated) return;
        
        // Calculate player view factor
        CalculatePlayerViewFactor();
        
        // Smooth transition to target volume
        currentVolumeMultiplier = Mathf.Lerp(
            currentVolumeMultiplier, 
            targetVolumeMultiplier, 
            Time.deltaTime * volumeTransitionSpeed
        );
        
        // Apply the volume to the FMOD instance
        audioInstance.setVolume(currentVolumeMultiplier);
        
        // Update the 3D position of the sound
        AudioManager.SetEventInstancePos(audioInstance, targetTransform.position);
        
        if (showDebugInfo)
        {
            Debug.Log($"Gaze Audio Volume: {currentVolumeMultiplier:F2}, Target: {targetVolumeMultiplier:F2}");
        }
    }
    
    /// <summary>
    /// Calculate how much the player is looking at the target
    /// </summary>
    private void CalculatePlayerViewFactor()
    {
        // Direction from camera to target
        Vector3 dirToTarget = (targetTransform.position - playerCamera.transform.position).normalized;
        
        // Distance from camera to target
        float distance = Vector3.Distance(playerCamera.transform.position, targetTransform.position);
        
        // Beyond maxDistance the target is 0, but the current volume still fades out through the
        // Lerp, not instantly.
        if (distance > maxDistance)
        {
            // If too far, no sound
            targetVolumeMultiplier = 0f;
            return;
        }
        
        // Distance factor (1 at distance 0, 0 at maxDistance)
        float distanceFactor = 1f - Mathf.Clamp01(distance / maxDistance);
        
        // Angle between camera forward and direction to target
        float angleToTarget = Vector3.Angle(playerCamera.transform.forward, dirToTarget);
        
        // Angle factor calculation
        float angleFactor = 0f;
        
        // Within volume angle: full volume
        if (angleToTarget <= fullVolumeAngle)
        {
            angleFactor = 1f;
        }
        // Beyond zero volume angle: zero volume
        else if (angleToTarget >= zeroVolumeAngle)
        {
            // The falloff branch only runs for angles strictly between the two settings. If they
            // are equal or reversed, the cut is hard and nothing divides by zero.
            angleFactor = 0f;
        }
        // In between: linear falloff
        else
        {
            // Calculate ratio between fullVolumeAngle and zeroVolumeAngle
            angleFactor = 1f - ((angleToTarget - fullVolumeAngle) / 
                              (zeroVolumeAngle - fullVolumeAngle));
        }
        
        // Check line of sight if required
        bool hasLineOfSight = true;
        // Example: 5 units away with maxDistance 20 gives 0.75, and 75° off-axis with angles 30
        // and 120 gives 1 - 45/90 = 0.5. With sight, the target volume is 0.375.
        if (requireLineOfSight)
        {
            hasLineOfSight = HasLineOfSight();
        }
        
        // Final volume factor: combination of distance, angle and line of sight
        targetVolumeMultiplier = distanceFactor * angleFactor * (hasLineOfSight ? 1f : 0f);
        
        if (showDebugRays)
        {
            // Draw player's forward direction
            Debug.DrawRay(playerCamera.transform.position, playerCamera.transform.forward * 5f, Color.blue);
            // Draw direction to target
            Debug.DrawRay(playerCamera.transform.position, dirToTarget * 5f, hasLineOfSight ? Color.green : Color.red);
        }
    }
    
    /// <summary>
    /// Check if there's a direct line of sight to the target
    /// </summary>
    private bool HasLineOfSight()
    {
        // Direction from camera to target
        Vector3 dirToTarget = (targetTransform.position - playerCamera.transform.position).normalized;
        
        // Distance from camera to target
        float distance = Vector3.Distance(playerCamera.transform.position, targetTransform.position);
        
        // Make a ray from camera to target
        RaycastHit hit;
        // The ray stops at the target distance. The target needs a collider on a layer in
        // lineOfSightMask, otherwise nothing is hit and it counts as hidden and silent.
        if (Physics.Raycast(playerCamera.transform.position, dirToTarget, out hit, 
                          distance, lineOfSightMask))
        {
            // Is the hit object our target or a child of it?
            return hit.transform == targetTransform || 
                   hit.transform.IsChildOf(targetTransform);
        }
        
        // If nothing was hit, the target is not considered visible
        return false;
    }
    
    /// <summary>
    /// Visual debugging to help in the editor
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // The distance sphere is centred on this object and drawn in edit mode as well.
        Vector3 position = transform.position;
        
        // Max distance visualization
        Gizmos.color = new Color(0, 1, 1, 0.2f);
        Gizmos.DrawWireSphere(position, maxDistance);
        
        // The cones follow the runtime camera, so they are only drawn while playing.
        if (!Application.isPlaying || playerCamera == null)
            return;
        
        // Angle visualization
        Gizmos.color = new Color(0, 1, 0, 0.3f);
        DrawConeGizmo(playerCamera.transform.position, playerCamera.transform.forward, fullVolumeAngle, 5f);
        
        Gizmos.color = new Color(1, 0, 0, 0.3f);
        DrawConeGizmo(playerCamera.transform.position, playerCamera.transform.forward, zeroVolumeAngle, 5f);
    }
    
    // Helper method to draw a cone in the scene view
    private void DrawConeGizmo(Vector3 position, Vector3 direction, float angle, float length)
    {
        Vector3 forward = direction.normalized * length;
        Gizmos.DrawRay(position, forward);
        
        // The ring radius is tan(angle) × length. For example, 30° at length 5 gives about 2.89.
        // Past 90° the tangent is negative, so the ring is drawn ahead of the camera with a
        // flipped radius.
        float radius = Mathf.Tan(angle * Mathf.Deg2Rad) * length;
        
        // Find perpendicular vectors
        Vector3 right = Vector3.Cross(direction, Vector3.up).normalized;
        // When direction is parallel to Vector3.up, right is zero and the ring collapses onto the
        // axis.
        Vector3 up = Vector3.Cross(right, direction).normalized;
        
        // Draw a circle for the cone
        int segments = 20;
        Vector3 previousPoint = position + forward + up * radius;
        
        // Twenty ring segments are drawn, and each point is also joined back to the apex to show
        // the cone's sides.
        for (int i = 1; i <= segments; i++)
        {
            float angleStep = (float)i / segments * Mathf.PI * 2f;
            Vector3 circlePoint = up * Mathf.Sin(angleStep) * radius + right * Mathf.Cos(angleStep) * radius;
            Vector3 point = position + forward + circlePoint;
            
            Gizmos.DrawLine(previousPoint, point);
            Gizmos.DrawLine(position, point);
            
            previousPoint = point;
        }
    }
    
    /// <summary>
    /// Clean up FMOD resources when this object is destroyed
    /// </summary>
    private void OnDestroy()
    {
        // The validity check skips cleanup when the instance was never created or has already been
        // released.
        if (instanceCreated && audioInstance.isValid())
        {
            AudioManager.CleanUpSpecific(audioInstance, true);
        }
    }
}
