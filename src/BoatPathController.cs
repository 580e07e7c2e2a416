/*
 * Moves a boat object along the spline on this SplineContainer by advancing a normalized parameter
 * each frame and turning the boat toward a point slightly further along. Start places the boat at
 * parameter zero and sets its rotation at once. After StartMovingBoat resets the speed and raises
 * the move flag, Update calls Move every frame until the parameter reaches TargetT, where the flag
 * clears and OnReachedEnd fires. moveSpeed ramps toward ridingSpeed at acceleration per second,
 * and SetMoveSpeed and SetAcceleration change those targets mid-ride.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using UnityEngine.VFX;

[RequireComponent(typeof(SplineContainer))]
public class BoatPathController : MonoBehaviour
{
    [Header("REFERENCES")]
    [SerializeField] private GameObject boat;
    [SerializeField] private SplineContainer splineContainer;


    [Header("Settings")]
    [SerializeField] private float ridingSpeed = 4f;
    [SerializeField] private float acceleration = 2f;

    [SerializeField] private float rotationSpeed = 1f;
    [SerializeField][Range(0, 1f)] private float rotationPointOffset = 0.003f;
    [SerializeField][Tooltip("DON'T change unless you want to finish ride ealry")][MinValue(0.01f)][MaxValue(1)] private float targetT = 1f;

    [Header("Events")]
    [SerializeField] private UnityEvent OnReachedEnd;
    [SerializeField] private UnityEvent OnStarted;

    /// <summary>
    /// Clamps to 0 through knot count minus one, then to 0..1, and writes the result back into the
    /// field; with one knot the first clamp forces zero, otherwise the second clamp decides.
    /// </summary>
    private float TargetT
    {
        get
        {
            targetT = Mathf.Clamp(targetT, 0, splineContainer.Spline.Count - 1);
            targetT = Mathf.Clamp01(targetT);

            return targetT;
        }
    }

    /// <summary>
    /// Same two-step clamp as TargetT, applied to the ride position and stored back into currentT.
    /// </summary>
    private float CurrentT
    {
        get
        {
            currentT = Mathf.Clamp(currentT, 0, splineContainer.Spline.Count - 1);
            currentT = Mathf.Clamp01(currentT);

            return currentT;
        }
    }

    private bool shouldMoveBoat = false;
    /// <summary>
    /// Converts moveSpeed into spline parameter per second: ridingSpeed 4 gives 4 × 0.0075 = 0.03,
    /// so the full ride takes about 33 seconds at full speed.
    /// </summary>
    private float movespeedMultiplier = 0.0075f;
    private float prevSpeed;
    private float currentT;
    private Coroutine moveCoroutine;
    private float splineLength;

    [ReadOnly]
    [SerializeField] private float moveSpeed;

    private void Start()
    {
        if (splineContainer == null)
        {
            splineContainer = GetComponent<SplineContainer>();
        }

        splineLength = splineContainer.Spline.Count;

        // Places the boat at t = 0 before the first frame.
        Move(0f);
        // ForceRotation uses a Slerp factor of 1, so the boat faces along the path immediately
        // instead of turning in over several frames.
        ForceRotation();
    }

    private void Update()
    {
        if (shouldMoveBoat)
        {
            Move();
        }
    }


    /// <summary>
    /// Same lookahead orientation as in Move, but taken from the boat's current position and
    /// applied fully in one call.
    /// </summary>
    private void ForceRotation()
    {
        float lookaheadOffset = Mathf.Min(currentT + rotationPointOffset, 1f);
        Vector3 lookaheadPosition = (Vector3)splineContainer.EvaluatePosition(lookaheadOffset);

        // The direction runs from the lookahead point back to the boat, so the boat's forward axis
        // points back along the path.
        Vector3 moveDir = (boat.transform.position - lookaheadPosition).normalized;
        // Right and up are rebuilt from the boat's current up rather than world up, so its roll
        // follows its existing orientation.
        Vector3 newRight = Vector3.Cross(boat.transform.up, moveDir).normalized;
        Vector3 newUp = Vector3.Cross(moveDir, newRight);

        Quaternion targetRot = Quaternion.LookRotation(moveDir, newUp);
        boat.transform.rotation = Quaternion.Slerp(boat.transform.rotation, targetRot, 1);
    }


    private void Move(float target = 1f)
    {
        // Ramps speed toward ridingSpeed; from 0 with acceleration 2 and ridingSpeed 4 it arrives
        // after 2 seconds, and the snap below stops a step from passing the target and flipping
        // direction.
        if (moveSpeed != ridingSpeed)
        {
            float sign = Mathf.Sign(ridingSpeed - moveSpeed);

            moveSpeed += sign * acceleration * Time.deltaTime;
            // Optional: snap to target if close or passed
            if ((sign > 0 && moveSpeed > ridingSpeed) || (sign < 0 && moveSpeed < ridingSpeed))
            {
                moveSpeed = ridingSpeed;
            }
        }

        // MoveTowards never passes target, so Move(0f) from Start only positions the boat at the
        // start, while Update's default target of 1 heads for the end.
        currentT = Mathf.MoveTowards(CurrentT, target, moveSpeed * movespeedMultiplier * Time.deltaTime);

        Vector3 pos = (Vector3)splineContainer.EvaluatePosition(CurrentT);
        boat.transform.position = pos;

        // At the end the lookahead point equals the boat position and the direction would be zero,
        // so rotation is skipped there.
        if (currentT < 1f)
        {
            float lookaheadOffset = Mathf.Min(currentT + rotationPointOffset, 1f);
            Vector3 lookaheadPosition = (Vector3)splineContainer.EvaluatePosition(lookaheadOffset);

            Vector3 moveDir = (pos - lookaheadPosition).normalized;
            Vector3 newRight = Vector3.Cross(boat.transform.up, moveDir).normalized;
            Vector3 newUp = Vector3.Cross(moveDir, newRight);

            Quaternion targetRot = Quaternion.LookRotation(moveDir, newUp);
            // A factor of rotationSpeed × deltaTime covers about 1/60 of the remaining angle per
            // frame at speed 1 and 60 fps, so turning speed depends on frame rate.
            boat.transform.rotation = Quaternion.Slerp(boat.transform.rotation, targetRot, rotationSpeed * Time.deltaTime);
        }

        // Arriving stops the ride, so OnReachedEnd fires once.
        if (currentT >= TargetT)
        {
            // The move target stays 1 while the stop check uses TargetT, so a targetT below 1 ends
            // the ride at that point or one step past it.
            shouldMoveBoat = false;
            OnReachedEnd?.Invoke();
        }
    }

    public void SetMoveSpeed(float newSpeed)
    {
        ridingSpeed = newSpeed;
    }

    public void SetAcceleration(float newAcceleration)
    {
        acceleration = newAcceleration;
    }

    public void StartMovingBoat()
    {
        // Only speed is reset, not currentT, so calling this after arrival fires OnStarted and
        // then OnReachedEnd again on the next frame.
        moveSpeed = 0f;
        shouldMoveBoat = true;
        OnStarted?.Invoke();
    }

    private void OnDrawGizmosSelected()
    {
        if (splineContainer != null)
        {
            // Marks the lookahead point in the Scene view while selected.
            Gizmos.DrawSphere(splineContainer.EvaluatePosition(currentT + rotationPointOffset), 0.25f);
        }
    }
}
