using UnityEngine;
using UnityEngine.Splines;
using NaughtyAttributes;

public class ActivatedSimpleSplineMover : MonoBehaviour
{
    public float moveSpeed = 5f;
    /// <summary>
    /// Used as a Lerp factor scaled by deltaTime. At 0.75 and 0.016 s per frame, velocity closes
    /// 1.2% of the remaining gap each frame.
    /// </summary>
    [SerializeField] private float stopLerpSpeed = 0.75f; // Speed for smooth stopping
    /// <summary>
    /// Only recomputed in OnValidate, so it reflects inspector values and ignores the gradual
    /// speed-up from zero velocity.
    /// </summary>
    [ReadOnly] public float totalTravelTime;
    [SerializeField] private bool showGizmos = true;

    [SerializeField] private GameObject movingObject;
    [SerializeField] private SplineContainer splineContainer;
    [SerializeField] private bool canMoveOnStart = false;
    [ReadOnly] public float currentVelocity = 0f;
    [ReadOnly] public float targetVelocity = 0f;
    
    [ReadOnly] public bool canMove = true;
    
    // Track position along spline (0-1)
    [ReadOnly] public float currentSplinePosition = 0f;
    
    void Start()
    {
        // Initialize object at start of spline
        canMove = canMoveOnStart;
        movingObject.transform.position = GetPositionOnSpline(0);
    }
    
    void Update()
    {
        // While canMove is false the velocity eases to zero, so the object stops smoothly.
        UpdateMovement();
    }
    
    /// <summary>
    /// Advances the normalized position by distance over length. At 5 m/s on a 50 m spline with
    /// 0.02 s steps, that adds 0.002. Clamping stops the object at t = 1 with no loop or reverse.
    /// The spline length is recalculated every frame.
    /// </summary>
    void UpdateMovement()
    {
        // Update target velocity based on canMove
        targetVelocity = canMove ? moveSpeed : 0f;
        
        // Smoothly lerp current velocity towards target velocity
        // This creates natural acceleration/deceleration
        currentVelocity = Mathf.Lerp(currentVelocity, targetVelocity, stopLerpSpeed * Time.deltaTime);
        
        // Only move if we have some velocity
        if (currentVelocity > 0.01f && splineContainer != null && splineContainer.Spline.Count > 1)
        {
            // Calculate total spline length
            float splineLength = splineContainer.CalculateLength();
            
            // Calculate distance to move along spline this frame
            float distanceToMove = currentVelocity * Time.deltaTime;
            
            // Convert distance to normalized position (0-1)
            float positionChange = distanceToMove / splineLength;
            
            // Update current position
            currentSplinePosition += positionChange;
            
            // Clamp to prevent overshooting
            currentSplinePosition = Mathf.Clamp01(currentSplinePosition);
            
            // Move the object to the new position
            movingObject.transform.position = GetPositionOnSpline(currentSplinePosition);
        }
    }
    
    Vector3 GetPositionOnSpline(float t)
    {
        // With fewer than two knots there is no curve to evaluate, so the object stays where it
        // is.
        if (splineContainer == null || splineContainer.Spline.Count < 2)
            return movingObject.transform.position;
        
        // Ensure t is within bounds
        t = Mathf.Clamp01(t);
        
        // Get position from spline (local to container)
        Vector3 localPos = SplineUtility.EvaluatePosition(splineContainer.Spline, t);
        
        // Transform to world space
        return splineContainer.transform.TransformPoint(localPos);
    }

    void OnValidate()
    {
        // Update total travel time when values change in inspector
        CalculateTravelTime();
    }

    void CalculateTravelTime()
    {
        // Guards the division. A 50 m spline at 5 m/s gives 10 s.
        if (splineContainer != null && splineContainer.Spline.Count > 1 && moveSpeed > 0)
        {
            float splineLength = splineContainer.CalculateLength();
            totalTravelTime = splineLength / moveSpeed;
        }
        else
        {
            totalTravelTime = 0;
        }
    }

    // Method to change canMove state (can be called from other scripts)
    public void SetCanMove(bool value)
    {
        canMove = value;
    }

    // Method to reset object to start of spline
    public void ResetToStart()
    {
        currentSplinePosition = 0f;
        currentVelocity = 0f;
        // With exactly one knot, GetPositionOnSpline returns the current position, so the object
        // does not move.
        if (splineContainer != null && splineContainer.Spline.Count > 0)
        {
            movingObject.transform.position = GetPositionOnSpline(0);
        }
    }
    
    // Method to set object to specific position on spline (0-1)
    public void SetSplinePosition(float normalizedPosition)
    {
        currentSplinePosition = Mathf.Clamp01(normalizedPosition);
        movingObject.transform.position = GetPositionOnSpline(currentSplinePosition);
    }
    
    // Method to get current spline position (0-1)
    public float GetSplineProgress()
    {
        return currentSplinePosition;
    }

    void OnDrawGizmos()
    {
        if (!showGizmos || splineContainer == null || splineContainer.Spline.Count < 2) 
            return;

        Gizmos.color = Color.yellow;

        // Draw spline
        const int segments = 100;
        for (int i = 0; i < segments; i++)
        {
            // t reaches 1 at i = 99. The last step goes past 1 and is clamped, so the final line
            // has zero length.
            float t1 = (float)i / (segments - 1);
            float t2 = (float)(i + 1) / (segments - 1);

            Vector3 point1 = GetPositionOnSpline(t1);
            Vector3 point2 = GetPositionOnSpline(t2);

            Gizmos.DrawLine(point1, point2);
        }

        // Draw spline knots
        Gizmos.color = Color.red;
        for (int i = 0; i < splineContainer.Spline.Count; i++)
        {
            BezierKnot knot = splineContainer.Spline[i];
            // Knot positions are local to the container.
            Vector3 worldPosition = splineContainer.transform.TransformPoint(knot.Position);
            Gizmos.DrawWireSphere(worldPosition, 0.2f);
        }

        // Draw current position
        Gizmos.color = Color.green;
        if (movingObject != null)
        {
            Gizmos.DrawWireSphere(movingObject.transform.position, 0.3f);
        }
    }

    // Public methods to control movement
    public void Activate() => canMove = true;
    /// <summary>
    /// Deactivate lets the velocity ease to zero in Update, so the object stops smoothly.
    /// </summary>
    public void Deactivate() => canMove = false;
}
