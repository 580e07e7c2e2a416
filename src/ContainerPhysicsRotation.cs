/*
 * Tilts the dummy object of a linked GenericPhysicsMover against the mover's acceleration, so a
 * container sways when it starts or stops. Start resolves the references, falling back to the
 * parent SplineObjectController and its children, and disables the component if any link is
 * missing. It then records the dummy's starting rotation and the mover's current velocity. Each
 * LateUpdate turns the change in PhysicsMover.Velocity into acceleration and smooths one axis of
 * it. It scales and clamps that value into a target angle, eases toward the target, and
 * ApplyRotation writes the angle on top of the stored starting rotation.
 */
using UnityEngine;
using NaughtyAttributes;
using KinematicCharacterController;

public class ContainerPhysicsRotation : MonoBehaviour
{
    [BoxGroup("Physics Settings")]
    [Tooltip("How strongly the container will tilt when starting/stopping movement")]
    [SerializeField] private float tiltStrength = 15f;

    [BoxGroup("Physics Settings")]
    [Tooltip("Time (in seconds) to smooth the tilt transition")]
    [SerializeField] private float stabilizationSpeed = 2f;

    [BoxGroup("Physics Settings")]
    [Tooltip("Maximum rotation angle in degrees")]
    [SerializeField] private float maxTiltAngle = 30f;

    [BoxGroup("Physics Settings")]
    [Tooltip("Acceleration smoothing factor")]
    [SerializeField] private float accelerationSmoothing = 5f;

    [BoxGroup("Axis Settings")]
    [Tooltip("Axis around which to apply rotation")]
    [SerializeField] private Axis rotationAxis = Axis.Z;

    [BoxGroup("Axis Settings")]
    [Tooltip("Axis along which to measure acceleration")]
    [SerializeField] private Axis accelerationAxis;

    [BoxGroup("References")]
    [Required]
    [Tooltip("Reference to the SplineObjectController (optional if auto-assigned)")]
    [SerializeField] private SplineObjectController splineController;

    [BoxGroup("References")]
    [Required]
    [Tooltip("Reference to the GenericPhysicsMover")]
    [SerializeField] private GenericPhysicsMover physicsMover;

    /// <summary>
    /// PhysicsMover on the same object as physicsMover, whose Velocity LateUpdate samples every
    /// frame.
    /// </summary>
    private PhysicsMover mover;
    private Vector3 previousMoverVelocity = Vector3.zero;
    /// <summary>
    /// Smoothed acceleration kept between frames; each frame moves it part of the way toward the
    /// new sample.
    /// </summary>
    private float filteredAcceleration = 0f;
    private float currentTilt;
    /// <summary>
    /// Rate state that SmoothDampAngle reads and updates, so it must persist between calls.
    /// </summary>
    private float tiltVelocity;
    /// <summary>
    /// Base for every tilt, so angles replace each other rather than adding up frame after frame.
    /// </summary>
    private Quaternion initialDummyRotation;

    private void Start()
    {
        if (splineController == null)
        {
            splineController = GetComponentInParent<SplineObjectController>();
            if (splineController == null)
            {
                Debug.LogError("ContainerPhysicsRotation: SplineObjectController not found in parent hierarchy.");
                // Disabling stops LateUpdate, which would otherwise dereference the missing
                // references.
                enabled = false;
                return;
            }
        }

        if (physicsMover == null && splineController != null)
        {
            physicsMover = splineController.GetComponentInChildren<GenericPhysicsMover>();
        }

        if (physicsMover == null)
        {
            Debug.LogError("ContainerPhysicsRotation: Missing GenericPhysicsMover reference.");
            enabled = false;
            return;
        }

        if (physicsMover.dummyObject == null)
        {
            Debug.LogError("ContainerPhysicsRotation: GenericPhysicsMover's dummyObject is not assigned.");
            enabled = false;
            return;
        }

        mover = physicsMover.GetComponent<PhysicsMover>();
        if (mover == null)
        {
            Debug.LogError("ContainerPhysicsRotation: Missing PhysicsMover on the same object as GenericPhysicsMover.");
            enabled = false;
            return;
        }

        initialDummyRotation = physicsMover.dummyObject.transform.rotation;
        // Seeding with the current velocity avoids a first-frame spike: a mover already at 5 m/s
        // would otherwise read as 5/deltaTime of acceleration.
        previousMoverVelocity = mover.Velocity;
    }

    private void LateUpdate()
    {
        float deltaTime = Time.deltaTime;
        // A zero deltaTime, as when time is paused, would divide by zero below, so the last tilt
        // is reapplied unchanged instead.
        if (deltaTime <= Mathf.Epsilon)
        {
            ApplyRotation(currentTilt);
            return;
        }

        Vector3 deltaVelocity = mover.Velocity;
        Vector3 acceleration = (deltaVelocity - previousMoverVelocity) / deltaTime;
        previousMoverVelocity = deltaVelocity;

        float accelerationValue = GetAxisValue(acceleration, accelerationAxis);

        // The blend factor is deltaTime times accelerationSmoothing, so at 60 fps and 5 about 8%
        // of the gap closes per frame; Mathf.Lerp clamps the factor to 1, so long frames jump
        // straight to the sample.
        filteredAcceleration = Mathf.Lerp(
            filteredAcceleration,
            accelerationValue,
            deltaTime * accelerationSmoothing
        );

        // The sign tilts the container opposite the acceleration: 1 m/s² times 15 gives -15°,
        // while 3 m/s² gives -45°, which the clamp limits to -30°.
        float targetTilt = -filteredAcceleration * tiltStrength;
        targetTilt = Mathf.Clamp(targetTilt, -maxTiltAngle, maxTiltAngle);

        // stabilizationSpeed is used as smooth time in seconds, so a larger value settles more
        // slowly.
        currentTilt = Mathf.SmoothDampAngle(
            currentTilt,
            targetTilt,
            ref tiltVelocity,
            stabilizationSpeed
        );

        ApplyRotation(currentTilt);
    }

    private void ApplyRotation(float tilt)
    {
        if (physicsMover == null || physicsMover.dummyObject == null)
        {
            Debug.LogError("ContainerPhysicsRotation: Cannot apply rotation because physicsMover or its dummyObject is missing.");
            return;
        }

        // The tilt is added to one Euler component of the starting rotation and the result is
        // written as a world rotation.
        Vector3 newDummyEuler = initialDummyRotation.eulerAngles;
        switch (rotationAxis)
        {
            case Axis.X:
                newDummyEuler.x += tilt;
                break;
            case Axis.Y:
                newDummyEuler.y += tilt;
                break;
            case Axis.Z:
                newDummyEuler.z += tilt;
                break;
        }

        physicsMover.dummyObject.transform.rotation = Quaternion.Euler(newDummyEuler);
    }

    private float GetAxisValue(Vector3 vector, Axis axis)
    {
        switch (axis)
        {
            case Axis.X: return vector.x;
            case Axis.Y: return vector.y;
            case Axis.Z: return vector.z;
            // An unmatched axis yields zero acceleration and therefore no tilt.
            default: return 0f;
        }
    }
}
