/*
 * Each physics step measures how fast the object moves and turns, from its Rigidbody or, without
 * one, from transform changes since the last step. The larger speed, mapped onto 0–1 between
 * minVelocity and maxVelocity, drives a "Velocity" parameter on the emitter's event, which is
 * started when not playing and stopped with fadeout once both speeds fall below their minimums.
 * Rising past minVelocity fires a one-shot start event, and dropping below it fires a stop event
 * if the drop exceeds impactThreshold.
 */
using NaughtyAttributes;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class FMODVelocityParameter : MonoBehaviour
{
    [BoxGroup("FMOD")] public StudioEventEmitter emitter;
    [BoxGroup("FMOD")] public EventReference impactStartEvent;
    [BoxGroup("FMOD")] public EventReference impactStopEvent;

    [BoxGroup("Max settings")] public float maxVelocity = 5f;
    [BoxGroup("Max settings")] public float maxPlayerVelocity = 3.5f;

    [BoxGroup("Min settings")] public float minVelocity = 0.1f;
    [BoxGroup("Min settings")] public float minAngularVelocity = 0.5f;

    [BoxGroup("Impact Settings")] public float minImpactVelocity = 0.1f;
    [BoxGroup("Impact Settings")] public float maxImpactVelocity = 5f;
    [BoxGroup("Impact Settings")] public float impactThreshold = 0.5f;

    /// <summary>
    /// Looked up once in Start; when null, FixedUpdate derives speeds from the transform instead.
    /// </summary>
    private Rigidbody rb;

    /// <summary>
    /// Only read and updated on the transform path, where Start seeds it so the first step measures
    /// a real difference.
    /// </summary>
    private Vector3 lastPosition;
    private Vector3 lastRotation;
    /// <summary>
    /// Not a direction: it packs the previous step's linear and angular speeds for the impact
    /// checks.
    /// </summary>
    private Vector3 lastVelocity;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (rb == null) {
            lastPosition = transform.position;
            lastRotation = transform.eulerAngles;
        }
    }

    private void FixedUpdate()
    {
        if (emitter == null) { return; }

        // Calculate velocity
        float velocity;
        float angularVelocity;

        if (rb != null) {
            velocity = rb.velocity.magnitude;
            angularVelocity = rb.angularVelocity.magnitude;
        } else {
            // Speed is distance moved over the step length, e.g. 0.02 m in a 0.02 s step gives 1
            // m/s.
            velocity = ((transform.position - lastPosition) / Time.fixedDeltaTime).magnitude;
            // DeltaAngle takes the shortest signed difference, so going from 359 to 1 degree
            // counts as 2 degrees, not -358.
            Vector3 rotationDelta = new Vector3(
                Mathf.DeltaAngle(lastRotation.x, transform.eulerAngles.x),
                Mathf.DeltaAngle(lastRotation.y, transform.eulerAngles.y),
                Mathf.DeltaAngle(lastRotation.z, transform.eulerAngles.z));
            // Degrees become radians per second, so this path uses the same units as
            // rb.angularVelocity.
            angularVelocity = (rotationDelta * Mathf.Deg2Rad / Time.fixedDeltaTime).magnitude;

            lastPosition = transform.position;
            lastRotation = transform.eulerAngles;
        }

        // Check for impact (starting to move)
        if (lastVelocity.magnitude < minVelocity && velocity >= minVelocity) {
            PlayImpactSound(impactStartEvent, velocity);
        }

        // Check impact magnitude (sudden velocity change)
        if (lastVelocity.x > minVelocity && velocity < minVelocity) {
            // With lastVelocity.x at 2 and velocity at 0.05, the drop is 1.95, above the default
            // threshold of 0.5.
            float impactMagnitude = lastVelocity.x - velocity;
            if (impactMagnitude > impactThreshold) {
                PlayImpactSound(impactStopEvent, impactMagnitude);
            }
        }

        // Linear speed goes in x and angular speed in z, so the start check above compares
        // sqrt(v² + a²), while the stop check uses x alone. For example, 0.3 and 0.4 give 0.5.
        lastVelocity = new Vector3(velocity, 0f, angularVelocity);

        // Stop sound if nearly stationary
        if (velocity < minVelocity && angularVelocity < minAngularVelocity) {
            // Returning here skips the parameter update, so the fading event keeps its last
            // Velocity value.
            emitter.EventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            return;
        }

        // Use whichever is higher: linear velocity or angular velocity
        float effectiveVelocity = Mathf.Max(velocity, angularVelocity);

        // Normalize velocity between 0-1
        float normalizedVelocity = Mathf.InverseLerp(minVelocity, maxVelocity, effectiveVelocity);

        // Apply to FMOD
        PlaySound(normalizedVelocity);
    }

    private void PlaySound(float normalizedVelocity)
    {
        if (!emitter.IsPlaying()) {
            // Starting only when not playing keeps a running event from restarting every physics
            // step.
            emitter.EventInstance.start();
        }

        // Set FMOD parameter
        emitter.EventInstance.setParameterByName("Velocity", normalizedVelocity);
    }

    private void PlayImpactSound(EventReference impactEvent, float impactVelocity)
    {
        if (!impactEvent.IsNull) {
            var impactInstance = AudioManager.CreateEventInstance(impactEvent);
            AudioManager.SetEventInstancePos(impactInstance, emitter.transform);

            // Normalize impact velocity
            float normalizedImpact = Mathf.InverseLerp(minImpactVelocity, maxImpactVelocity, impactVelocity);
            impactInstance.setParameterByName("Velocity", normalizedImpact);
            impactInstance.start();
            // The instance goes to AudioManager right after starting; no reference to it is kept
            // here.
            AudioManager.CleanUpSpecific(impactInstance, false);
        }
    }
}
