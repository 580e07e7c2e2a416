/*
 * Drifts an object around the point where it starts. Every changeFrequency seconds it picks a
 * random goal inside a box-scaled sphere around center and records the current pose as the new
 * start. On every other frame it interpolates position and rotation from that start toward the
 * goal. changeTimer decides when a new goal is picked, and adjustmentTimer drives the
 * interpolation fraction, so the two are reset together on each change. Start must capture center
 * and the start pose before the first Update, because goals are built relative to center and the
 * lerps read the start pose.
 */
using UnityEngine;

public class Dragonfly : MonoBehaviour
{
    private Vector3 center; // Center position of the drone movement
    /// <summary>
    /// Applied after the per-axis scaling, so the goal lies within positionalStrength times radius
    /// of center on each axis.
    /// </summary>
    public float radius;

    // Time interval for changing direction
    public float changeFrequency = 5f;
    public float adjustmentTime = 5f;

    private float changeTimer;
    private float adjustmentTimer;

    public Vector3 positionalStrength;
    private Vector3 goalPosition;

    private Vector3 startPosition;

    private Quaternion goalRotation = Quaternion.identity;
    private Quaternion startRotation;

    /// <summary>
    /// The comparison is strict, so with changeFrequency 5 a new goal is picked on the first frame
    /// the timer passes 5 seconds.
    /// </summary>
    public bool TimeToChange => changeTimer > changeFrequency;

    /// <summary>
    /// Gives the fraction of the current move that is done. With adjustmentTime 5 and 2 seconds
    /// elapsed this is 0.4. It stays at 1 once the timer passes adjustmentTime, which holds the
    /// object at the goal until the next change.
    /// </summary>
    public float Adjustment => Mathf.Clamp(adjustmentTimer / adjustmentTime, 0, 1);

    // Start is called before the first frame update
    void Start()
    {
        SetCenter();
        SetStart();
        // Using the start pose as the first goal keeps the object still until the first change.
        goalPosition = startPosition;
        goalRotation = startRotation;
    }

    private void SetCenter()
    {
        center = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        IncreaseChangeTimer();
        if (TimeToChange)
        {
            // The object does not move on a change frame; the next move starts from the pose it
            // holds now.
            ChangeGoal();
            SetStart();

            ResetChangeTimer();
            ResetAdjustTimer();

            return;
        }
        else
        {
            IncreaseAdjustTimer();
            UpdatePosition();
            UpdateRotation();
            Shake();

            return;
        }
    }

    private void Shake()
    {
    }

    private void UpdateRotation()
    {
        transform.rotation = Quaternion.Lerp(startRotation, goalRotation, Adjustment);
    }

    private void UpdatePosition()
    {
        transform.position = Vector3.Lerp(startPosition, goalPosition, Adjustment);
    }

    private void IncreaseAdjustTimer()
    {
        adjustmentTimer += Time.deltaTime;
    }

    private void ResetAdjustTimer()
    {
        adjustmentTimer = 0;
    }

    private void ResetChangeTimer()
    {
        changeTimer = 0;
    }

    private void SetStart()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    private void ChangeGoal()
    {
        UpdateGoalPosition();
        UpdateGoalRotation();
    }

    private void UpdateGoalRotation()
    {
        // The blend below starts from the current rotation, not the previous goal rotation.
        Quaternion originalGoalRotation = transform.rotation;

        //calculate rotation required to face the goal position
        goalRotation = Quaternion.FromToRotation(transform.forward, (goalPosition - transform.position).normalized);

        //clamp the pitch and reset the roll so no strong pitching is visible
        Vector3 rotAngles = goalRotation.eulerAngles;
        rotAngles.x = Mathf.Clamp(rotAngles.x, -20, 20);
        rotAngles.z = 0f;
        goalRotation = Quaternion.Euler(rotAngles);

        //lerp rotation to give an effect of turning and then going in pos
        goalRotation = Quaternion.Lerp(originalGoalRotation, goalRotation, 0.2f);
    }

    private void UpdateGoalPosition()
    {
        // A random point in the unit sphere gets each axis scaled by the matching field component,
        // so strength (1, 0.5, 1) halves the vertical spread. The local variable shadows the
        // field, which is why the field is read through this.
        Vector3 positionalStrength = Random.insideUnitSphere;
        positionalStrength.x *= this.positionalStrength.x;
        positionalStrength.y *= this.positionalStrength.y;
        positionalStrength.z *= this.positionalStrength.z; 

        goalPosition = center + positionalStrength * radius;
    }

    private void IncreaseChangeTimer()
    {
        changeTimer += Time.deltaTime;
    }
}
