using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Spins a pillar and a claw branch around Y, ramping speed linearly. On a stop request it brakes
/// to land exactly on one of totalStops evenly spaced angles. Camera shake runs while speeding up
/// and braking, and the pattern material's emission fades in on start and out on stop.
/// </summary>
public class PillarControlPanel : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform pillarSegment;
    [SerializeField] private Transform clawBranch;
    [SerializeField] private Transform commonPivot;
    [SerializeField] private Renderer pillarRenderer;

    [Header("Settings")]
    [SerializeField] private float maxRotationSpeed = 20f;
    /// <summary>
    /// maxRotationSpeed is in degrees per second and this is in degrees per second squared; it is
    /// the MoveTowards step both when speeding up and when braking. With 20 and 5, reaching full
    /// speed from rest takes 4 s.
    /// </summary>
    [SerializeField] private float acceleration = 5f;
    /// <summary>
    /// Must be above zero, since Start divides 360 by it. 8 gives a 45 degree step.
    /// </summary>
    [SerializeField] private int totalStops = 8;
    /// <summary>
    /// Seconds after a direction reversal during which a start/stop input (action 0) is ignored.
    /// Directional inputs are not held back.
    /// </summary>
    [SerializeField] private float directionChangeCooldown = 5f;

    /// <summary>
    /// In degrees. A stop nearer than this in the direction of travel is skipped in favour of the
    /// next one.
    /// </summary>
    [SerializeField] private float minStopDistanceThreshold = 15f;

    [Header("Material Settings")]
    [SerializeField] private Color spinningEmissionColor = Color.white;
    [SerializeField] private Color stoppedEmissionColor = Color.black; // Use black to disable emission
    [SerializeField] private string emissionColorProperty = "_EmissionColor";
    [SerializeField] private float emissionTransitionSpeed = 1f;

    [Header("Easing (Optional)")]
    [SerializeField] private AnimationCurve accelerationCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Events")]
    public UnityEvent OnRotationStarted;
    public UnityEvent OnRotationStopped;
    public UnityEvent OnDirectionChanged;

    [Header("Camera shakers Settings")] [SerializeField] PerlinShake.Params screenShake;
    private int rotationDirection = 0;
    private float currentRotationSpeed = 0f;
    private float accelerationTimer = 0f;

    // Global angle always increases positively regardless of rotation direction
    private float globalAngle = 0f;

    // Required angular displacement between valid stops.
    private float stopAngleStep;

    // Stop handling variables.
    private bool stopScheduled = false;
    /// <summary>
    /// Starts at 1, so a start through action 0 spins positive until a direction has been chosen.
    /// </summary>
    private int lastNonZeroDirection = 1;
    private bool isAccelerating = false;
    private bool isDecelerating = false;
    private float targetAngle = 0f;

    // Cache initial orientation offsets for each branch.
    private float pillarInitialAngle;
    private float clawInitialAngle;

    // Debounce timer for UI/direction changes.
    private float lastDirectionChangeTime = -100f;

    // Flag to prevent calling the stop event multiple times
    private bool rotationStoppedEventCalled = false;

    PerlinShake moveShake;
    [SerializeField] private bool showGizmos;
    private Material patternMaterial;
    private float currentEmissionIntensity = 0f;
    private float targetEmissionIntensity = 0f;

    void Start()
    {
        // Example: 8 stops give 45 degrees. Stops are multiples of this in globalAngle, so they
        // sit at fixed offsets from the pillar's starting angle.
        stopAngleStep = 360f / totalStops;
        // Only the Y angle is kept. The pillar's rotation is rebuilt from it every frame, so any
        // starting X or Z tilt is replaced.
        pillarInitialAngle = pillarSegment.localEulerAngles.y;
        clawInitialAngle = clawBranch.localEulerAngles.y;

        // Find pattern material on the attached renderer
        if (pillarRenderer == null && pillarSegment != null)
        {
            pillarRenderer = pillarSegment.GetComponent<Renderer>();
        }

        if (pillarRenderer != null)
        {
            // Renderer.materials returns per-renderer instances, so emission changes don't touch
            // the shared material asset.
            foreach (Material mat in pillarRenderer.materials)
            {
                if (mat.name.ToLower().Contains("pattern"))
                {
                    patternMaterial = mat;
                    break;
                }
            }
                // If no material with "Pattern" was found, use the first material
            if (patternMaterial == null)
            {
                Debug.LogWarning("No material with 'pattern' in its name found. Using first material instead.");
                patternMaterial = pillarRenderer.material;
            }

            // Initialize the emission
            SetEmissionColor(stoppedEmissionColor, 1.0f);
            // Start dark: the stopped colour is applied at full strength, and the fade state
            // begins at zero.
            currentEmissionIntensity = 0f;
            targetEmissionIntensity = 0f;
        }
        else
        {
            Debug.LogWarning("Pillar renderer not assigned. Cannot change emission color.");
        }
    }

    void Update()
    {
        // Update emission intensity
        UpdateEmissionIntensity();

        float angularDisplacement = 0f;

        // 1. Acceleration / steady rotation when input active.
        if (rotationDirection != 0 && !stopScheduled)
        {
            // Mathf.Sign(0) is 1, so the timer also resets when starting from rest in the negative
            // direction. A reversal ramps through zero: at 20 and 5, going from full speed one way
            // to full speed the other takes 8 s.
            float desiredSpeed = rotationDirection * maxRotationSpeed;

            // Reset acceleration timer if the desired speed sign flips.
            if (Mathf.Sign(desiredSpeed) != Mathf.Sign(currentRotationSpeed))
            {
                accelerationTimer = 0f;
            }

            bool atMaxSpeed = Mathf.Approximately(Mathf.Abs(currentRotationSpeed), maxRotationSpeed);

            // Only update the timer if we haven't reached max speed
            if (!Mathf.Approximately(currentRotationSpeed, desiredSpeed))
            {
                accelerationTimer += Time.deltaTime;

                // If we are accelerating but not at max speed, ensure isAccelerating flag is set.
                if (!atMaxSpeed && !isAccelerating)
                {
                    isAccelerating = true;
                    // Call shaker OnStartMoving when starting to accelerate
                    if (moveShake == null)
                    {
                        // Created only when acceleration begins and no shake is running, so
                        // holding full speed does not stack shakes.
                        moveShake = new PerlinShake(screenShake, 1);
                        CameraShaker.Shake(moveShake); // Start the camera shake
                    }
                    
                }
            }

            float t = Mathf.Clamp01(accelerationTimer / (maxRotationSpeed / acceleration));
            float curveSpeed = desiredSpeed * accelerationCurve.Evaluate(t);

            // Ramp the current rotation speed toward the desired speed along the acceleration curve.
            currentRotationSpeed = Mathf.MoveTowards(currentRotationSpeed, curveSpeed, acceleration * Time.deltaTime);

            // Once max speed is reached, clear the accelerating flag and stop the shaker
            if (Mathf.Approximately(Mathf.Abs(currentRotationSpeed), maxRotationSpeed) && isAccelerating)
            {
                // Clearing the flag here lets a later reversal start a fresh shake.
                isAccelerating = false;
                if (moveShake != null)
                {
                    moveShake.AmplitudeController.Finish(); // Stop the camera shake
                    moveShake = null;
                    
                }
            }

            angularDisplacement = currentRotationSpeed * Time.deltaTime;
            globalAngle += angularDisplacement;  // Always add to globalAngle, direction is already factored into currentRotationSpeed
        }
        // 2. Brake logic when stop is scheduled.
        else if (rotationDirection == 0 && stopScheduled)
        {
            // Compute target stop only once when deceleration begins.
            if (!isDecelerating)
            {
                // Reached only after action 0 while spinning. The target is fixed once when
                // braking begins and always lies ahead in the direction of travel. With 45 degree
                // steps, 100 gives 135, which is kept. 125 gives 135, only 10 away, so 180 is
                // used. Exactly on 90 gives 90 at distance 0, so 135 is used.
                if (lastNonZeroDirection > 0)
                {
                    // Use Ceil to pick the next stop in the positive direction.
                    targetAngle = Mathf.Ceil(globalAngle / stopAngleStep) * stopAngleStep;
                    // If the computed target is too close, add one more step.
                    if (Mathf.Abs(targetAngle - globalAngle) < minStopDistanceThreshold)
                    {
                        Debug.Log($"Too close to stop at {targetAngle:F2}°; using next one.");
                        targetAngle += stopAngleStep;
                    }
                }
                else if (lastNonZeroDirection < 0)
                {
                    // Use Floor to pick the next stop in the negative direction.
                    targetAngle = Mathf.Floor(globalAngle / stopAngleStep) * stopAngleStep;
                    // If the computed target is too close, subtract one more step.
                    if (Mathf.Abs(globalAngle - targetAngle) < minStopDistanceThreshold)
                    {
                        Debug.Log($"Too close to stop at {targetAngle:F2}°; using next one.");
                        targetAngle -= stopAngleStep;
                    }
                }
                isDecelerating = true;
            }

            // Calculate remaining angular distance to target.
            float remainingAngle = targetAngle - globalAngle;
            // v²/2a is the angle needed to stop at this deceleration: 20 degrees per second at 5
            // needs 40 degrees. Until inside it, the pillar keeps its current speed.
            float brakingDistance = (currentRotationSpeed * currentRotationSpeed) / (2 * acceleration);

            // When within braking distance, decelerate.
            bool braking = Mathf.Abs(remainingAngle) <= brakingDistance;
            if (braking)
            {
                // If the target is nearer than the braking distance, braking starts at once and
                // the pillar can still be moving on arrival. The snap below then zeroes the speed.
                currentRotationSpeed = Mathf.MoveTowards(currentRotationSpeed, 0f, acceleration * Time.deltaTime);
                if (moveShake == null)
                {
                    moveShake = new PerlinShake(screenShake, 1);
                    CameraShaker.Shake(moveShake);
                }
            }

            angularDisplacement = currentRotationSpeed * Time.deltaTime;
            globalAngle += angularDisplacement;

            // Snap to target once it is reached, or once braking has brought the speed to zero.
            if ((lastNonZeroDirection > 0 && globalAngle >= targetAngle) ||
                (lastNonZeroDirection < 0 && globalAngle <= targetAngle) ||
                (braking && currentRotationSpeed == 0f))
            {
                // Snapping removes the last frame's overshoot or shortfall so the pillar rests
                // exactly on a stop multiple.
                angularDisplacement += targetAngle - globalAngle;
                globalAngle = targetAngle;
                currentRotationSpeed = 0f;
                stopScheduled = false;
                isDecelerating = false;
                
                // Fires once per run; the flag is cleared whenever rotation is started again.
                if (!rotationStoppedEventCalled)
                {
                    // Also stop the shaker if it's still running
                    moveShake?.AmplitudeController.Finish();
                    moveShake = null;
                    // Emission fades out through UpdateEmissionIntensity rather than switching
                    // off.
                    targetEmissionIntensity = 0f;
                    OnRotationStopped?.Invoke();
                    rotationStoppedEventCalled = true;
                    Debug.Log($"Reached stop at {globalAngle:F2}°");
                }
            }
        }

        // 3. Update pillar branch rotation using the global angle and initial offset.
        float pillarTargetAngle = pillarInitialAngle + globalAngle;
        // Set absolutely from globalAngle each frame, so per-frame steps never build up error on
        // the pillar.
        pillarSegment.localRotation = Quaternion.Euler(0, pillarTargetAngle, 0);

        // 4. Update claw branch rotation by applying a relative rotation around commonPivot.
        if (Mathf.Abs(angularDisplacement) > 0.001f)
        {
            // The claw is moved by each frame's change around commonPivot instead of being set
            // absolutely, so it keeps its own offset. Changes under 0.001 degrees are dropped.
            clawBranch.RotateAround(commonPivot.position, Vector3.up, angularDisplacement);
        }
    }

    /// <summary>
    /// 0 toggles start and stop, and 1 or -1 picks a direction. Any other value changes nothing.
    /// </summary>
    public void OnPanelInteracted(int action)
    {
        // A zero action (start/stop) is ignored while the direction change cooldown is active
        if (action == 0 && Time.time - lastDirectionChangeTime < directionChangeCooldown)
        {
            Debug.Log("Direction change cooldown in effect.");
            return;
        }

        // If we're stopped, ignore directional inputs
        if (rotationDirection == 0 && (action == 1 || action == -1))
        {
            Debug.Log("Ignoring directional input while stopped.");
            return;
        }

        // --- Special handling: direction reversal during deceleration ---
        // If we're decelerating (i.e. isDecelerating true) and a new non-zero direction is given,
        // then cancel the stop and immediately start rotation in the new direction.
        // Otherwise, this makes the direction change work as a "force restart" to the opposite direction.
        if (isDecelerating && (action == 1 || action == -1))
        {
            // Cancel the current stopping process.
            isDecelerating = false;
            stopScheduled = false;
            rotationStoppedEventCalled = false;
            rotationDirection = action;
            lastNonZeroDirection = action;
            SetEmissionColor(spinningEmissionColor, 1f);
            OnDirectionChanged?.Invoke();
            lastDirectionChangeTime = Time.time;
            return;
        }

        // --- Normal input handling ---
        if (action == 0)
        {
            // Zero: if we're stopped, spin in the last nonzero direction; otherwise, schedule stop.
            if (rotationDirection == 0)
            {
                rotationDirection = lastNonZeroDirection;
                stopScheduled = false;
                isDecelerating = false;
                rotationStoppedEventCalled = false;
                targetEmissionIntensity = 1f;
                OnRotationStarted?.Invoke();
            }
            else
            {
                // Only requests the stop; Update picks the stop angle on its next frame.
                rotationDirection = 0;
                stopScheduled = true;
            }
        }
        else if (action == 1)
        {
            if (rotationDirection == 0)
            {
                // From stop to positive rotation.
                rotationDirection = 1;
                lastNonZeroDirection = 1;
                rotationStoppedEventCalled = false;
                SetEmissionColor(spinningEmissionColor, 1f);
                OnRotationStarted?.Invoke();
            }
            else if (rotationDirection != 1)
            {
                // Reverse direction immediately.
                rotationDirection = 1;
                // Speed is not zeroed; Update ramps it through zero. The reversal time starts the
                // cooldown that blocks action 0.
                lastNonZeroDirection = 1;
                OnDirectionChanged?.Invoke();
                lastDirectionChangeTime = Time.time;
            }
        }
        else if (action == -1)
        {
            if (rotationDirection == 0)
            {
                // From stop to negative rotation.
                rotationDirection = -1;
                lastNonZeroDirection = -1;
                rotationStoppedEventCalled = false;
                SetEmissionColor(spinningEmissionColor, 1f);
                OnRotationStarted?.Invoke();
            }
            else if (rotationDirection != -1)
            {
                // Reverse direction immediately.
                rotationDirection = -1;
                // Same as the positive reversal: speed ramps through zero, and the cooldown on
                // action 0 starts.
                lastNonZeroDirection = -1;
                OnDirectionChanged?.Invoke();
                lastDirectionChangeTime = Time.time;
            }
        }
    }


    // Method to change the emission color of the pillar
    private void SetEmissionColor(Color color, float intensity = 1f)
    {
        // The _EMISSION keyword is only ever enabled here. Dimming works by scaling the colour
        // toward black.
        if (patternMaterial != null)
        {
            // Apply color with intensity
            Color emissionColor = color * intensity;
            patternMaterial.SetColor(emissionColorProperty, emissionColor);

            // Enable emission keyword if using a custom shader that needs it
            if (intensity > 0.01f)
            {
                patternMaterial.EnableKeyword("_EMISSION");
            }
        }
    }

    /// <summary>
    /// Moves intensity linearly at emissionTransitionSpeed per second, so a speed of 1 makes a full
    /// fade take 1 s. While fading out, the spinning colour is kept until intensity falls to 0.01,
    /// then the stopped colour is used.
    /// </summary>
    private void UpdateEmissionIntensity()
    {
        if (patternMaterial == null)
            return;

        // Smoothly transition emission intensity
        if (!Mathf.Approximately(currentEmissionIntensity, targetEmissionIntensity))
        {
            currentEmissionIntensity = Mathf.MoveTowards(
                currentEmissionIntensity,
                targetEmissionIntensity,
                emissionTransitionSpeed * Time.deltaTime
            );

            // Determine which color to use (spinning or stopped)
            Color colorToUse = (targetEmissionIntensity > currentEmissionIntensity) ?
                spinningEmissionColor : (currentEmissionIntensity > 0.01f ? spinningEmissionColor : stoppedEmissionColor);

            // Apply the configured emission color with current intensity
            SetEmissionColor(colorToUse, currentEmissionIntensity);
        }
    }

    #region warningCode

    /// <summary>
    /// Editor view of the stop spacing at a fixed 1-unit radius from world forward, plus where the
    /// pillar and claw face. Drawn only when showGizmos is on.
    /// </summary>
    void OnDrawGizmos()
    {
        if (showGizmos == false)
            return;
        Vector3 center = pillarSegment != null ? pillarSegment.position : transform.position;
        float gizmoRadius = 1f;
        if (totalStops <= 0)
        {
            return;
        }
        float stopAngleStep = 360f / totalStops;
        Gizmos.color = Color.red;
        for (int i = 0; i < totalStops; i++)
        {
            float angle = i * stopAngleStep;
            Vector3 offset = Quaternion.Euler(0, angle, 0) * Vector3.forward;
            Gizmos.DrawSphere(center + offset * gizmoRadius, 0.1f);
        }
        if (pillarSegment != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(pillarSegment.position, 0.1f);
            Vector3 pivotDirection = pillarSegment.position + pillarSegment.forward * gizmoRadius;
            Gizmos.DrawLine(pillarSegment.position, pivotDirection);
        }
        if (clawBranch != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(clawBranch.position, 0.1f);
            Vector3 clawDirection = clawBranch.position + clawBranch.forward * gizmoRadius;
            Gizmos.DrawLine(clawBranch.position, clawDirection);
        }
        if (commonPivot != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(commonPivot.position, 0.1f);
        }
    }
    #endregion
}
