using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// Tilts the object about X and Z from its own acceleration, using a damped spring toward a target
/// tilt and capped at maxTiltAngle.
/// </summary>
public class FakeHingePhysics : MonoBehaviour
{
    [Header("Tilt Settings")]
    public float tiltStrength = 10f;
    public float maxTiltAngle = 30f;
    public float accelerationSmoothing = 5f;
    public float gravityRestoringForce = 2f;
    [MinValue(0.001f)]  // Prevent division by zero
    public float damping = 4.9f; // Controls how fast the object stabilizes

    private Vector3 previousPosition;
    private Vector3 previousVelocity;
    private Vector3 smoothedLocalAcceleration;

    private float currentTiltX = 0f;
    private float currentTiltZ = 0f;

    // Spring velocity variables
    private float tiltVelocityX = 0f;
    private float tiltVelocityZ = 0f;

    void Start()
    {
        previousPosition = transform.position;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        // Zero-length frames are skipped because velocity and acceleration divide by deltaTime.
        if (deltaTime <= Mathf.Epsilon) return;

        UpdateRotation(deltaTime);
    }

    /// <summary>
    /// Sets world rotation with zero yaw, so any other rotation on this transform is overwritten
    /// every call.
    /// </summary>
    public void UpdateRotation(float deltaTime)
    {
        Transform t = this.transform;

        // Calculate acceleration (change in velocity)
        Vector3 currentPosition = t.position;
        Vector3 currentVelocity = (currentPosition - previousPosition) / deltaTime;
        // Velocity going from 0 to 3 m/s in a 0.02 s frame gives 150 m/s², which the clamp to 30
        // below caps.
        Vector3 rawAcceleration = (currentVelocity - previousVelocity) / deltaTime;

        previousPosition = currentPosition;
        previousVelocity = currentVelocity;

        // Convert world acceleration to local space, and clamp it for weirdly large values caused by high speeds 
        Vector3 localAcceleration = Vector3.ClampMagnitude(t.InverseTransformDirection(rawAcceleration), 30);


        // Calculate target tilt based on acceleration
        float targetTiltX = localAcceleration.z * tiltStrength;
        // Forward acceleration drives X tilt, and sideways drives Z tilt with the sign flipped.
        // With tiltStrength 10 the target can reach 300°, so the clamp limits it. The 20 below is
        // the spring stiffness.
        float targetTiltZ = -localAcceleration.x * tiltStrength;

        // Spring-based tilt adjustment
        tiltVelocityX += (targetTiltX - currentTiltX) * 20f * deltaTime;  //multiplicitin value changes the strenght of the spring
        tiltVelocityZ += (targetTiltZ - currentTiltZ) * 20f * deltaTime;

        // Damping to prevent infinite oscillation
        tiltVelocityX += -currentTiltX * 4f * deltaTime; // multipliction is how strong the toil go back 
        // This pulls tilt toward zero regardless of target. The damping Lerp then removes about 8%
        // of velocity per frame at 60 fps with damping 4.9.
        tiltVelocityZ += -currentTiltZ * 4f * deltaTime;

        // Apply damping to velocity to stabilize over time
        tiltVelocityX = Mathf.Lerp(tiltVelocityX, 0f, damping * deltaTime);
        tiltVelocityZ = Mathf.Lerp(tiltVelocityZ, 0f, damping * deltaTime);

        // Update tilt values based on spring velocity
        currentTiltX += tiltVelocityX * deltaTime;
        currentTiltZ += tiltVelocityZ * deltaTime;

        // Clamp tilt angles
        currentTiltX = Mathf.Clamp(currentTiltX, -maxTiltAngle, maxTiltAngle);
        currentTiltZ = Mathf.Clamp(currentTiltZ, -maxTiltAngle, maxTiltAngle);



        // At a limit, velocity pushing further out is dropped so it does not build up while
        // pinned.
        if (currentTiltX <= -maxTiltAngle && tiltVelocityX < 0f)
            tiltVelocityX = 0f;
            else if (currentTiltX >= maxTiltAngle && tiltVelocityX > 0f)
            tiltVelocityX = 0f;

        if (currentTiltZ <= -maxTiltAngle && tiltVelocityZ < 0f)
            tiltVelocityZ = 0f;
            else if (currentTiltZ >= maxTiltAngle && tiltVelocityZ > 0f)
            tiltVelocityZ = 0f;

        // Apply rotation
        t.rotation = Quaternion.Euler(currentTiltX, 0f, currentTiltZ);
    }
}
