using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

// Handles forcing a target FOV and gradually force-locking the camera toward a target point
public class ForceLook : MonoBehaviour
{
    [BoxGroup("Target Settings")]
    [MinValue(0)]
    [Tooltip("Wether or not the script can effect the camera, important when multiple instances of ForceLook Scripts are in the same scene.")]
    [SerializeField] public bool runUpdateLogic = true;
    [BoxGroup("Target Settings")]
    [MinValue(0)]
    [Tooltip("Distance at which the camera behavior is triggered")]
    [SerializeField, ShowIf("triggerWithAction")]
    bool stillCheckDistance = true;
    [BoxGroup("Target Settings")]
    [MinValue(0)]
    [Tooltip("Distance at which the camera behavior is triggered")]
    [SerializeField]
    bool triggerWithAction;
    [BoxGroup("Target Settings")]
    [RequiredAttribute]
    [Tooltip("Target that the camera will focus on")]
    [SerializeField] private Transform targetTransform;

    [BoxGroup("Target Settings")]
    [MinValue(0)]
    [Tooltip("Distance at which the camera behavior is triggered")]
    [SerializeField]
    float startDistance = 10f;

    [BoxGroup("FOV Settings")]
    [Tooltip("Starting field of view for the camera, looks at the playercamera and get the default POV")]
    [SerializeField, MinValue(1), MaxValue(179), ReadOnly]
    float startFOV = 60f;

    [BoxGroup("FOV Settings")]
    [Tooltip("Target field of view when looking at the target")]
    [SerializeField, MinValue(1), MaxValue(179)]
    float targetFOV = 150f;

    [BoxGroup("FOV Settings")]
    [Tooltip("If true, FOV will use linear interpolation; otherwise use exponential")]
    [SerializeField]
    bool lerpFov = true;

    [BoxGroup("FOV Settings")]
    [Tooltip("Higher values = faster FOV smoothing")]
    [SerializeField, MinValue(0.1f)]
    float fovSmoothSpeed = 2f;

    [BoxGroup("Rotation Settings")]
    [Tooltip("Higher values = faster forced rotation smoothing")]
    [SerializeField, MinValue(0.1f)]
    float rotationSmoothSpeed = 5f;

    [BoxGroup("Rotation Settings")]
    [Tooltip("How fast the rotation speed increases")]
    [SerializeField, MinValue(0.1f)]
    float rotationAcceleration = 10f;

    [BoxGroup("Rotation Settings")]
    [Tooltip("Threshold to consider rotation as locked")]
    [SerializeField, MinValue(0.01f)]
    float rotationLockThreshold = 0.8f;

    [BoxGroup("Target Lerping")]
    [Tooltip("Enable smooth lerping to target position when locking on")]
    [SerializeField] bool enableTargetLerping = true;
    
    [BoxGroup("Target Lerping")]
    [Tooltip("Time in seconds to complete the lerp to target")]
    [SerializeField, MinValue(0.1f), ShowIf("enableTargetLerping")] 
    float lerpDuration = 2f;
    
    [BoxGroup("Target Lerping")]
    [Tooltip("Animation curve for lerping (default is smooth start/end)")]
    [SerializeField, ShowIf("enableTargetLerping")] 
    AnimationCurve lerpCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [BoxGroup("Obstruction Settings")]
    [Tooltip("Delay before switching obstruction state")]
    [SerializeField, MinValue(0)]
    float obstructionDelay = 0.2f;

    [BoxGroup("Obstruction Settings")]
    [Tooltip("Tag used to detect obstructions")]
    [SerializeField, Tag]
    string wallTag = "Wall";

    [BoxGroup("Appearance Settings")]
    [Tooltip("Vertical offset applied when calculating camera position")]
    [SerializeField] private float targetVerticalOffset = 1.84f;
    
    // Internal state
    Transform playerTransform;
    float obstructionTimer;
    float originalRotationSmoothSpeed;
    float currentRotationSmoothSpeed;
    float distanceToTarget;
    
    // Lerp state
    Vector3 lerpStartPosition;
    Vector3 lerpTargetPosition;
    float lerpStartTime;
    bool lerpInitialized = false;

    [HeaderAttribute("Volume settings")]
    [SerializeField] private bool useVolumeLerp;
    [SerializeField] private Volume volume;
    [SerializeField] private float volumeLerpDuration = 3f;
    private Coroutine lerpCoroutine;
    
    [Foldout("Debug State"), ReadOnly]
    public bool hasEnabled = false;

    [Foldout("Debug State"), ReadOnly]
    bool hasUpdated;

    [Foldout("Debug State"), ReadOnly]
    bool isObstructedState;

    [Foldout("Debug State"), ReadOnly]
    bool rotationLocked;

    [Foldout("Debug State"), ReadOnly]
    bool isLerpingToTarget;
    
    [Foldout("Debug State"), ReadOnly]
    float lerpProgress;

    // Initializes start FOV and the player transform reference
    
    private IEnumerator Start()
    {
        yield return null;
        startFOV = MainCameraMover.instance.getCamera.fieldOfView;
        originalRotationSmoothSpeed = rotationSmoothSpeed;
        currentRotationSmoothSpeed = originalRotationSmoothSpeed;
        playerTransform = PlayerData.instace.playerController.gameObject.transform;
    }

    // Runs the distance check and camera logic each frame
    void LateUpdate()
    {
        if (!runUpdateLogic)
            return;
        if (stillCheckDistance)
        {
            DistanceLogic();
        }
        CameraLogic();
    }

    //A function for the player distance to a object with a distance check inside of it
    void DistanceLogic()
    {
        // Cleared each frame, so a frame that returns early never reuses the previous distance.
        distanceToTarget = 0f;

        if (playerTransform == null)
        {
            // Player was destroyed or is not ready, try to get the new transform if it exists
            if (PlayerData.instace != null && PlayerData.instace.playerController != null)
                playerTransform = PlayerData.instace.playerController.gameObject.transform;
            else
                return; // If we still don't have a player, we can't continue
        }        
        
        if (targetTransform != null && playerTransform != null)
        {
            distanceToTarget = Vector3.Distance(playerTransform.position, targetTransform.position);
        }
        // Enabling only goes one way: nothing here clears hasEnabled, and only SetActive(false)
        // does. With triggerWithAction set, distance is still measured here, but turning the
        // effect on is left to SetActive.
        if (distanceToTarget < startDistance)
        {
            if (!hasEnabled && !triggerWithAction)
            {
                hasEnabled = true;
            }
        }
    }

    // Main camera control logic: force FOV and rotation
    void CameraLogic()
    {
        if (hasEnabled && targetTransform != null && playerTransform != null)
        {
            // Camera is actively following target, so apply forced level
            HandleTargetFocus(distanceToTarget);
            return;
        }
        // This branch runs every frame while the target is not being followed. ResetToDefaultState
        // returns at once unless hasEnabled is set.
        if (targetTransform == null || PlayerData.instace != null || !hasEnabled)
        {
            // Reset to default state when not following a target
            ResetToDefaultState();
        }
    }

    public void SetActive(bool isActive)
    {
        hasEnabled = isActive;
        // Clearing runUpdateLogic stops LateUpdate, so the FOV return is left to the coroutine
        // below.
        runUpdateLogic = isActive;
        
        if (isActive)
        {
            // Clearing lerpInitialized makes the next clear-view frame start a fresh lerp from the
            // camera's current facing.
            lerpInitialized = false;
            isLerpingToTarget = false;
            lerpProgress = 0f;
            
            // Always lerp volume weight to 1 on enable
            if (useVolumeLerp)
            {
                StartLerpVolumeToOne(true);
            }
        }
        else
        {
            // When disabling, lerp volume back to 0
            if (useVolumeLerp)
            {
                StartLerpVolumeToOne(false);
            }
            // Takes 0.5 s with a SmoothStep ease, then restores player camera control.
            StartCoroutine(SmoothResetToDefault());
        }
    }
    
    /// <summary>
    /// Smoothly resets camera to default state with lerping
    /// </summary>
    private IEnumerator SmoothResetToDefault()
    {
        if (PlayerData.instace?.playerCameraTransform == null) 
            yield break;
            
        Camera cam = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        if (cam == null) 
            yield break;
        
        float startFOV_Current = cam.fieldOfView;
        float resetDuration = 0.5f;
        float elapsed = 0f;
        
        while (elapsed < resetDuration)
        {
            elapsed += Time.deltaTime;
            // t can go slightly past 1 on the last frame. SmoothStep clamps it, and the value is
            // set exactly after the loop anyway.
            float t = elapsed / resetDuration;
            t = Mathf.SmoothStep(0f, 1f, t);
            
            cam.fieldOfView = Mathf.Lerp(startFOV_Current, startFOV, t);
            
            yield return null;
        }
        
        // Final values
        cam.fieldOfView = startFOV;
        
        FinalizeReset();
    }

    /// <summary>
    /// Finalizes the reset by ensuring all camera movement is enabled
    /// </summary>
    private void FinalizeReset()
    {
        lerpInitialized = false;
        isLerpingToTarget = false;
        lerpProgress = 0f;
        rotationLocked = false;
        
        if (PlayerData.instace == null) 
            return;
            
        PlayerData.instace.canRotateCamera = true;
        
        if (PlayerData.instace.playerTransform != null)
        {
            PlayerController controller = PlayerData.instace.playerTransform.GetComponent<PlayerController>();
            if (controller != null)
            {
                controller.EnableCameraMovement();
            }
        }
        
        // Force MainCameraMover to immediately catch up with the new camera orientation
        if (MainCameraMover.instance != null)
        {
            // Called after control is returned so the mouse look state matches where the camera
            // now points.
            MainCameraMover.instance.ResetMouseLookState();
        }
    }
    
    public void SetCheckDistance(float newCheckDistance)
    {
        startDistance = newCheckDistance;
    }

    public void SetTargetFov(float newTargetFov)
    {
        targetFOV = newTargetFov;
    }

    public void SetCanAffectCamera(bool cameraShouldBeEffected)
    {
        runUpdateLogic = cameraShouldBeEffected;
    }

    void HandleTargetFocus(float dist)
    {
        if (PlayerData.instace == null || PlayerData.instace.playerCameraTransform == null)
            return;

        // Check obstruction and update timer for state transitions
        bool rayObstructed = CheckForObstruction();
        UpdateObstructionState(rayObstructed);

        Camera cam = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        if (cam == null) return;

        float targetFOVValue = startFOV;

        if (isObstructedState)
        {
            // Obstruction logic: remove forced rotation and reset FOV
            HandleObstructedState();
            targetFOVValue = startFOV;
        }
        else
        {
            // Clear view logic: enforce FOV and camera direction towards target
            HandleClearViewState(dist);
            targetFOVValue = CalculateTargetFOV(dist);
        }

        // Apply smooth FOV
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetFOVValue, Time.deltaTime * fovSmoothSpeed);
    }
    bool CheckForObstruction()
    {
        RaycastHit blockCheck;
        // Linecast reports only the first collider from the target toward the player. A non-wall
        // object nearest the target therefore hides any wall behind it.
        if (Physics.Linecast(targetTransform.position, playerTransform.position, out blockCheck))
        {
            if (blockCheck.transform.CompareTag(wallTag))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Debounces the raycast. The state flips only after the result has disagreed with it for
    /// obstructionDelay seconds in a row. Any frame that agrees resets the count, so a flicker
    /// under 0.2 s changes nothing.
    /// </summary>
    void UpdateObstructionState(bool rayObstructed)
    {
        if (rayObstructed != isObstructedState)
        {
            obstructionTimer += Time.deltaTime;
            if (obstructionTimer >= obstructionDelay)
            {
                isObstructedState = rayObstructed;
                obstructionTimer = 0f;
            }
        }
        else
        {
            obstructionTimer = 0f;
        }
    }

    // Restore control and normal FOV when obstructed
    void HandleObstructedState()
    {
        // hasUpdated makes the state reset run once per obstructed stretch rather than every
        // frame. HandleClearViewState clears it when the view opens again.
        if (!hasUpdated)
        {
            rotationLocked = false;
            lerpInitialized = false;
            isLerpingToTarget = false;
            lerpProgress = 0f;
            
            // Force MainCameraMover to immediately catch up with the new camera orientation
            if (MainCameraMover.instance != null)
            {
                MainCameraMover.instance.ResetMouseLookState();
            }
        }

        // If PlayerData is null, we shouldn't be here
        if (PlayerData.instace == null)
            return;

        // Player can move camera again
        PlayerData.instace.canRotateCamera = true;
        if (PlayerData.instace.playerTransform != null)
        {
            PlayerController controller = PlayerData.instace.playerTransform.GetComponent<PlayerController>();
            if (controller != null)
            {
                controller.EnableCameraMovement();
            }
        }

        hasUpdated = true;
    }

    // Block player camera movement and apply forced look
    void HandleClearViewState(float dist)
    {
        if (PlayerData.instace == null || PlayerData.instace.playerTransform == null)
            return;

        PlayerData.instace.canRotateCamera = false;
        PlayerController controller = PlayerData.instace.playerTransform.GetComponent<PlayerController>();
        if (controller != null)
        {
            controller.DisableCameraMovement();
        }

        // Initialize target lerping if enabled
        if (enableTargetLerping && !lerpInitialized)
        {
            InitializeTargetLerping();
        }

        // Get target direction with vertical offset applied
        Vector3 targetDirection = GetTargetDirection();

        if (enableTargetLerping && isLerpingToTarget)
        {
            HandleTargetLerping(targetDirection);
        }
        else
        {
            HandleDirectRotation(targetDirection);
        }

        if (hasUpdated)
        {
            hasUpdated = false;
            // Leaving the obstructed state restores the rotation speed to its start value.
            currentRotationSmoothSpeed = originalRotationSmoothSpeed;
        }
    }
    
    // Get the direction to the target with vertical offset applied
    Vector3 GetTargetDirection()
    {
        // The aim point sits targetVerticalOffset below the target's pivot. The direction starts
        // from the player transform, not the camera.
        Vector3 targetPosition = targetTransform.position - (Vector3.up * targetVerticalOffset);
        return (targetPosition - PlayerData.instace.playerTransform.position).normalized;
    }
    
    // Initialize the target lerping values
    void InitializeTargetLerping()
    {
        lerpStartPosition = PlayerData.instace.playerTransform.position;
        // Both positions are read only by the gizmo drawing.
        lerpTargetPosition = targetTransform.position;
        lerpStartTime = Time.time;
        lerpInitialized = true;
        isLerpingToTarget = true;
        lerpProgress = 0f;
    }
    
    // Handle the lerping to target over a duration
    void HandleTargetLerping(Vector3 targetDirection)
    {
        // Time.time makes lerpDuration real seconds. The MinValue of 0.1 keeps the division away
        // from zero.
        float elapsed = Time.time - lerpStartTime;
        lerpProgress = Mathf.Clamp01(elapsed / lerpDuration);
        
        float curveValue = lerpCurve.Evaluate(lerpProgress);
        
        // The start vector is the camera's current forward each frame, so the blends compound. The
        // camera lands exactly on the target only when the curve reaches 1 at progress 1, as the
        // default EaseInOut does.
        Vector3 currentDirection = Vector3.Slerp(
            PlayerData.instace.playerCameraTransform.forward,
            targetDirection,
            curveValue
        );
        
        Quaternion lookRotation = Quaternion.LookRotation(currentDirection);
        PlayerData.instace.playerCameraTransform.rotation = lookRotation;
        
        // Check if lerping is complete
        if (lerpProgress >= 1.0f)
        {
            // After this frame isLerpingToTarget is false, so later frames go through
            // HandleDirectRotation with rotationLocked already true.
            isLerpingToTarget = false;
            rotationLocked = true;

            // Hand off to manual control
            PlayerController controller = PlayerData.instace.playerTransform.GetComponent<PlayerController>();
            if (controller != null)
            {
                // Set a manual look direction matching the target
                controller.SetCameraForward(targetDirection);
            }
        }
    }

    /// <summary>
    /// Handle direct rotation to target without lerping
    /// </summary>
    void HandleDirectRotation(Vector3 targetDirection)
    {
        Quaternion targetRot = Quaternion.LookRotation(targetDirection);

        // Until locked, the rotation is written straight to the target each frame. Once locked,
        // the player controller is told to face the target instead.
        if (!rotationLocked)
        {
            // Accelerate rotation smoothing over time
            currentRotationSmoothSpeed += rotationAcceleration * Time.deltaTime;

            // Turn to the target rotation
            PlayerData.instace.playerCameraTransform.rotation = targetRot;

            // Consider rotation locked once close enough
            if (Quaternion.Angle(PlayerData.instace.playerCameraTransform.rotation, targetRot) < rotationLockThreshold)
            {
                rotationLocked = true;
            }
        }
        else
        {
            // Snap and lock camera to target direction
            PlayerController controller = PlayerData.instace.playerTransform.GetComponent<PlayerController>();
            if (controller != null)
            {
                controller.SetCameraForward(targetDirection);
            }
        }
    }

    float CalculateTargetFOV(float dist)
    {
        // t is 0 at the target and 1 at startDistance or beyond, so the FOV widens toward
        // targetFOV as the player gets closer.
        float t = Mathf.Clamp01(dist / startDistance);

        if (lerpFov)
        {
            // linear interpolation between targetFOV and startFOV
            return Mathf.Lerp(targetFOV, startFOV, t);
        }
        else
        {
            // exponential interpolation using power function
            return Mathf.Pow(startFOV, t) * Mathf.Pow(targetFOV, 1 - t);
        }
    }

    public void ResetToDefaultState()
    {
        if (!hasEnabled)
            return;
        if (PlayerData.instace == null || PlayerData.instace.playerCameraTransform == null) 
            return;

        // Reset lerping state
        
        lerpInitialized = false;
        isLerpingToTarget = false;
        lerpProgress = 0f;
        rotationLocked = false;
        
        
        Camera cam = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        
        if (cam == null) return;
        
        // Restore player control
        PlayerData.instace.canRotateCamera = true;
        if (PlayerData.instace.playerTransform != null)
        {
            PlayerController controller = PlayerData.instace.playerTransform.GetComponent<PlayerController>();
            if (controller != null)
            {
                controller.EnableCameraMovement();
            }
        }
        
        // Reset FOV to start value
        if (runUpdateLogic)
        {
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, startFOV, Time.deltaTime * fovSmoothSpeed);
        }
    }

    // Draw the target detection range in the editor
    void OnDrawGizmosSelected()
    {
        if (targetTransform == null) return;
    
        // Draw target detection radius
        Gizmos.color = new Color(1f, 1f, 0f, 1f);
        Gizmos.DrawWireSphere(targetTransform.position, startDistance);
        
        // If lerping is enabled, draw the lerp path when in play mode
        if (enableTargetLerping && Application.isPlaying && isLerpingToTarget)
        {
            Gizmos.color = Color.green;
            // Shows the start and target positions captured when the lerp began. The sphere marks
            // progress along that line.
            Gizmos.DrawLine(lerpStartPosition, lerpTargetPosition);
            
            Vector3 lerpPos = Vector3.Lerp(lerpStartPosition, lerpTargetPosition, lerpProgress);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(lerpPos, 0.5f);
        }
    }

    public void StartLerpVolumeToOne(bool toOne)
    {
        if (volume == null) return;
        // Stops any running fade so two coroutines never write the weight at once.
        if (lerpCoroutine != null)
            StopCoroutine(lerpCoroutine);
        float target = toOne ? 1f : 0f;
        lerpCoroutine = StartCoroutine(LerpVolumeWeight(target));
    }

    private IEnumerator LerpVolumeWeight(float targetWeight)
    {
        // Starts from the current weight, so reversing mid-fade continues smoothly but still takes
        // the full duration. If the duration is 0 or less, the loop is skipped and the weight
        // snaps.
        float startWeight = volume.weight;
        float elapsedTime = 0f;

        while (elapsedTime < volumeLerpDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / volumeLerpDuration;
            // SmoothStep interpolation makes the transition ease in and out
            t = Mathf.SmoothStep(0f, 1f, t);
            volume.weight = Mathf.Lerp(startWeight, targetWeight, t);
            yield return null;
        }
        volume.weight = targetWeight; // Ensure it ends up exactly at the target
        lerpCoroutine = null;
    }

    void OnDisable()
    {
        // Gives camera control back to the player when this component stops running.
        ResetToDefaultState();
    }

    void OnDestroy()
    {
        ResetToDefaultState();
    }
}
