/*
 * Moves a kinematic container along a spline or its own axis from two slider interactables,
 * handing the result to a PhysicsMover through UpdateMovement. Each call records the current pose
 * in a 60-entry ring buffer, applies slider input outside a 0.4 to 0.6 dead zone, then tests a box
 * overlap for colliders tagged Stone. On a hit it rewinds to the newest clear pose in the buffer,
 * or to the pose from before this call, resets the move slider and locks input for half a second.
 * ResetTransform and MoveToSplinePosition let other code reposition it between calls.
 */
using KinematicCharacterController;
using UnityEngine;
using UnityEngine.Splines;

[RequireComponent(typeof(PhysicsMover))]
public class DebugContainerMove : MonoBehaviour, IMoverController
{
    [SerializeField]
    private float moveSpeed = 5f;
    [SerializeField]
    private float rotateSpeed = 50f;

    [SerializeField]
    private SliderHoldInteractable move;
    [SerializeField]
    private SliderHoldInteractable rotate;

    [SerializeField]
    private bool useSplineForMovement = true;
    [SerializeField]
    private SplineContainer splineContainer;
    /// <summary>
    /// Normalised spline parameter from 0 to 1, not a distance.
    /// </summary>
    private float currentSplinePosition;
    /// <summary>
    /// World-space length used to turn a world speed into a parameter step.
    /// </summary>
    private float splineLength;

    // Collision detection
    [SerializeField]
    private Vector3 collisionBoxSize = new Vector3(1f, 1f, 1f);
    [SerializeField]
    private Vector3 collisionBoxOffset = Vector3.zero;
    [SerializeField]
    private LayerMask collisionLayerMask = Physics.DefaultRaycastLayers; // Default raycast layers

    private PhysicsMover mover;
    private Vector3 currentPosition;
    private Quaternion currentRotation;

    // Position history circular buffer
    private const int HISTORY_BUFFER_SIZE = 60; // Store 60 frames of history
    /// <summary>
    /// The three arrays are written at the same historyIndex, so one slot holds a matching
    /// position, rotation and spline parameter.
    /// </summary>
    private Vector3[] positionHistory = new Vector3[HISTORY_BUFFER_SIZE];
    private Quaternion[] rotationHistory = new Quaternion[HISTORY_BUFFER_SIZE];
    private float[] splinePositionHistory = new float[HISTORY_BUFFER_SIZE];
    private int historyIndex = 0;

    // Movement restriction variables
    private float movementCooldown = 0f;
    private const float MOVEMENT_COOLDOWN_DURATION = 0.5f; // Half a second cooldown
    private bool isMovementDisabled = false;

    void Start()
    {
        mover = GetComponent<PhysicsMover>();
        mover.MoverController = this;

        // Without a spline both this component and the mover are turned off, even when
        // useSplineForMovement is false.
        if (splineContainer == null || splineContainer.Spline == null)
        {
            enabled = false;
            mover.enabled = false;
            return;
        }

        currentPosition = transform.position;
        currentRotation = transform.rotation;

        // Initialize history buffer with current position
        for (int i = 0; i < HISTORY_BUFFER_SIZE; i++)
        {
            positionHistory[i] = currentPosition;
            rotationHistory[i] = currentRotation;
            splinePositionHistory[i] = currentSplinePosition;
        }

        // The buffer was filled before currentPosition moves to the spline start, so until
        // overwritten it holds the transform's starting pose with parameter 0.
        if (useSplineForMovement && splineContainer != null)
        {
            splineLength = CalculateSplineLength(splineContainer.Spline);

            if (splineContainer.Spline.Count > 0)
            {
                // Evaluating at 0 places the container on the first point of the spline.
                Vector3 localSplinePosition = splineContainer.Spline.EvaluatePosition(0);
                currentPosition = splineContainer.transform.TransformPoint(localSplinePosition);
            }
        }
    }

    /// <summary>
    /// Called by PhysicsMover each physics step with the step length as deltaTime; the out values
    /// become the mover's target pose.
    /// </summary>
    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        // Update movement cooldown timer
        if (isMovementDisabled)
        {
            // The cooldown counts down even while input is being ignored.
            movementCooldown -= deltaTime;
            if (movementCooldown <= 0)
            {
                isMovementDisabled = false;
                movementCooldown = 0;
            }
        }

        // Always update history buffer with current valid position
        historyIndex = (historyIndex + 1) % HISTORY_BUFFER_SIZE;
        // This slot holds the pose from before this call's movement, so a rewind of zero steps
        // returns to it.
        positionHistory[historyIndex] = currentPosition;
        rotationHistory[historyIndex] = currentRotation;
        splinePositionHistory[historyIndex] = currentSplinePosition;

        // Only process movement if not in cooldown
        if (!isMovementDisabled)
        {
            // Store previous values for collision check
            Vector3 previousPosition = currentPosition;
            Quaternion previousRotation = currentRotation;
            float previousSplinePosition = currentSplinePosition;

            // Handle position changes (this moves the container toward/away from center)
            if (useSplineForMovement && splineContainer != null)
            {
                // The dead zone keeps a nearly centred slider from drifting the container.
                if (move.sliderValue > 0.6f || move.sliderValue < 0.4f)
                {
                    // Dividing by splineLength turns world units into parameter units: slider 1,
                    // moveSpeed 5, a 0.02 s step and a 50 m spline give 0.5 × 5 × 0.02 / 50 =
                    // 0.001.
                    float moveAmount = (move.sliderValue - 0.5f) * moveSpeed * deltaTime / splineLength;
                    currentSplinePosition = Mathf.Clamp01(currentSplinePosition + moveAmount);
                    Vector3 localSplinePosition = splineContainer.Spline.EvaluatePosition(currentSplinePosition);
                    currentPosition = splineContainer.transform.TransformPoint(localSplinePosition);
                }
            }
            else
            {
                if (move.sliderValue > 0.6f || move.sliderValue < 0.4f)
                {
                    float moveAmount = move.sliderValue - 0.5f;
                    // The container's forward is its negative local X axis, read from the live
                    // transform rather than from currentRotation.
                    Vector3 containerForward = transform.right * -1f;
                    currentPosition = currentPosition + moveAmount * moveSpeed * deltaTime * containerForward;
                }
            }

            // Handle rotation changes (this rotates the container around its Y axis)
            if (rotate.sliderValue > 0.6f || rotate.sliderValue < 0.4f)
            {
                // Example: slider at 0 with rotateSpeed 50 turns the container -25 degrees per
                // second around Y.
                float rotateAmount = rotate.sliderValue - 0.5f;
                Vector3 eulerRotation = currentRotation.eulerAngles;
                eulerRotation.y += rotateAmount * rotateSpeed * deltaTime;
                currentRotation = Quaternion.Euler(eulerRotation);
            }

            // Check for collisions after movement
            if (CheckCollision())
            {
                // If no buffered pose is clear, the pose from before this call's input is restored
                // even though it may still overlap.
                if (!FindNearestValidPosition())
                {
                    currentPosition = previousPosition;
                    currentRotation = previousRotation;
                    currentSplinePosition = previousSplinePosition;
                }

                // Reset to center
                if (move != null)
                {
                    // Only the move slider is reset; the rotate slider is left where it was.
                    move.ResetPosition();
                }

                // Disable movement for the cooldown period
                isMovementDisabled = true;
                // During the lock the buffer keeps recording the restored pose on each call.
                movementCooldown = MOVEMENT_COOLDOWN_DURATION;

                Debug.Log($"Collision detected! Movement disabled for {MOVEMENT_COOLDOWN_DURATION} seconds.");
            }
        }

        // Set the goal position
        goalPosition = currentPosition;
        goalRotation = currentRotation;
    }

    private bool FindNearestValidPosition()
    {
        // Search backwards through history to find a valid position
        int searchSteps = 0;
        int currentSearchIndex = historyIndex; // Current position index in buffer

        while (searchSteps < HISTORY_BUFFER_SIZE)
        {
            // Calculate the history index going backwards from the current position
            int searchIndex = (currentSearchIndex - searchSteps + HISTORY_BUFFER_SIZE) % HISTORY_BUFFER_SIZE;

            Vector3 testPosition = positionHistory[searchIndex];
            Quaternion testRotation = rotationHistory[searchIndex];

            // Check if this position is valid
            if (!CheckCollisionAt(testPosition, testRotation))
            {
                currentPosition = testPosition;
                currentRotation = testRotation;
                currentSplinePosition = splinePositionHistory[searchIndex];

                Debug.Log($"Found valid position {searchSteps} frames back in history");
                return true;
            }

            searchSteps++;
        }

        Debug.LogWarning("No valid position found in history buffer!");
        return false;
    }

    private bool CheckCollision()
    {
        return CheckCollisionAt(currentPosition, currentRotation);
    }

    private bool CheckCollisionAt(Vector3 position, Quaternion rotation)
    {
        // Position the collision box relative to our character
        Vector3 boxCenter = position + rotation * collisionBoxOffset;

        // Check for overlaps with any colliders in the specified layer mask
        Collider[] hitColliders = Physics.OverlapBox(
            boxCenter,
            collisionBoxSize / 2, // OverlapBox expects half extents
            rotation,
            collisionLayerMask
        );

        foreach (var collider in hitColliders)
        {
            // Overlaps without the Stone tag are ignored, so the layer mask alone does not decide
            // a collision.
            if (collider.CompareTag("Stone"))
            {
                return true;
            }
        }

        return false;
    }

    private float CalculateSplineLength(Spline spline, int segments = 100)
    {
        // A spline with fewer than two knots is given length 0.
        if (spline.Count < 2)
            return 0f;

        float length = 0f;
        // Sampling in world space through the container transform includes its scale, and 100
        // straight chords approximate the curve.
        Vector3 previousPoint = splineContainer.transform.TransformPoint(spline.EvaluatePosition(0f));

        for (int i = 1; i <= segments; i++)
        {
            float t = (float)i / segments;
            Vector3 localPoint = spline.EvaluatePosition(t);
            Vector3 currentPoint = splineContainer.transform.TransformPoint(localPoint);
            length += Vector3.Distance(previousPoint, currentPoint);
            previousPoint = currentPoint;
        }

        return length;
    }

    public void ResetTransform()
    {
        currentPosition = transform.position;
        currentRotation = transform.rotation;
        // The parameter returns to 0 without moving currentPosition onto the spline, so the next
        // spline move jumps from the transform pose onto the curve.
        currentSplinePosition = 0f;

        // Reset history buffer
        for (int i = 0; i < HISTORY_BUFFER_SIZE; i++)
        {
            positionHistory[i] = currentPosition;
            rotationHistory[i] = currentRotation;
            splinePositionHistory[i] = currentSplinePosition;
        }

        // Reset movement restriction
        isMovementDisabled = false;
        movementCooldown = 0f;
    }

    public void MoveToSplinePosition(float position)
    {
        if (useSplineForMovement && splineContainer != null)
        {
            // Ignored when spline movement is off; otherwise the value is clamped to 0 to 1 before
            // evaluating.
            currentSplinePosition = Mathf.Clamp01(position);
            Vector3 localSplinePosition = splineContainer.Spline.EvaluatePosition(currentSplinePosition);
            currentPosition = splineContainer.transform.TransformPoint(localSplinePosition);
        }
    }

    // Visualise collision box in Scene view
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Drawn from the transform's pose, not from currentPosition.
        Gizmos.matrix = Matrix4x4.TRS(
            transform.position + transform.rotation * collisionBoxOffset,
            transform.rotation,
            Vector3.one
        );
        Gizmos.DrawWireCube(Vector3.zero, collisionBoxSize);
    }
}
