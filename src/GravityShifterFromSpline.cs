using UnityEngine;
using UnityEngine.Splines;

/// <summary>
/// Bends the player's gravity along the spline while the player is inside the trigger. Each knot's
/// rotation sets a local "up", and gravity points opposite to it.
/// </summary>
[RequireComponent(typeof(SplineContainer))]
public class GravityShifterFromSpline : MonoBehaviour, IGravityShifter
{
    private bool playerInside = false;
    private bool gravityEffectActive = false;
    private PlayerController playerCont;
    private PlayerData playerData;

    [SerializeField] [Tooltip("When enabled, player will snap to the gravity of the closest end knot (first or last) when exiting the trigger")]
    private bool snapToClosestEndKnot = false;

    [Tooltip("Require player to be grounded before enabling gravity")]
    [SerializeField] private bool requireGrounded = true;

    [SerializeField] private bool returnToOriginalGravity = true;

    [SerializeField] private int splineResolution = 20;
    [SerializeField] private float gravityVectorLength = 1f;

    [NaughtyAttributes.ProgressBar(1, NaughtyAttributes.EColor.Green)]
    [SerializeField] private float progress = 0;
    [SerializeField] private float gravityStrength = 32f;

    /// <summary>
    /// This is the reset value used on exit. It is fixed at 32 down on Y and does not follow
    /// gravityStrength.
    /// </summary>
    private Vector3 defaultGravity = new Vector3(0f, -32f, 0f);
    private SplineContainer splineContainer;
    private Spline spline => splineContainer.Spline;

    // Threshold for cleaning up tiny gravity values
    private const float gravityEpsilon = 0.001f;

    public event System.Action<float> onUpdateProgress;

    private void Awake()
    {
        splineContainer = GetComponent<SplineContainer>();
    }

    private void Start()
    {
        playerData = PlayerData.instace;

        CustomGravityController.instance.AddGravityShifter(this);
    }

    /// <summary>
    /// Only the flags are cleared, so the player's gravity keeps whatever value it was last given.
    /// </summary>
    public void ForceRemovePlayer()
    {
        // Force remove player from being inside the trigger (e.g., for checkpoints)
        playerInside = false;
        gravityEffectActive = false;
    }

    private void Update()
    {
        if (playerInside && playerData != null)
        {
            if (!gravityEffectActive)
            {
                // The player can enter mid-air. With requireGrounded on, this retries every frame
                // until the player stands on stable ground.
                if (requireGrounded == false || playerData.playerController.Motor.GroundingStatus.IsStableOnGround)
                {
                    StartGravityEffect();
                }
            }

            if (gravityEffectActive)
            {
                // Find closest point on spline to player
                float closestT = GetClosestPointOnSpline(playerData.playerTransform.position);
                // Stored in a field so the gizmos and onUpdateProgress read the same value.
                progress = closestT;

                // Set gravity based on spline at closest point
                playerData.playerController.Gravity = CalculateGravityAtPosition(closestT);
                onUpdateProgress?.Invoke(progress);

                // Force TowardsGravity mode so CharacterCont.cs uses the gravity vector
                if (playerData.playerController.BonusOrientationMethod != BonusOrientationMethod.TowardsGravity)
                {
                    // Set again whenever the mode differs, so the orientation keeps following the
                    // gravity applied above.
                    playerData.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = true;
            CustomGravityController.instance.RemovePlayerFromShifters(this);
            // Same grounding rule as Update. If it fails here, Update starts the effect once the
            // player is grounded.
            if (requireGrounded == false || playerData.playerController.Motor.GroundingStatus.IsStableOnGround)
            {
                StartGravityEffect();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = false;
            gravityEffectActive = false;

            // The gravity left after exit comes from one of three sources: the nearest end knot,
            // the spline value at the exit point, or defaultGravity.
            if (snapToClosestEndKnot)
            {
                // Find closest end knot (first or last)
                float closestT = GetClosestPointOnSpline(playerData.playerTransform.position);
                // A closest t below 0.5 snaps to the first knot; anything else snaps to the last.
                Vector3 endKnotGravity = GetClosestEndKnotGravity(closestT);
                playerData.playerController.Gravity = endKnotGravity;
            }
            else
            {
                if (returnToOriginalGravity == false)
                {
                    float closestT = GetClosestPointOnSpline(playerData.playerTransform.position);
                    // Keeps the gravity of the exit point, and returns early so the default reset
                    // below is skipped.
                    PlayerController.Instance.Gravity = CalculateGravityAtPosition(closestT);
                    return;
                }

                // Original behavior: reset to default gravity
                
                playerData.playerController.Gravity = defaultGravity;
            }
        }
    }

    private void StartGravityEffect()
    {
        gravityEffectActive = true;
        playerData.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
    }

    /// <summary>
    /// Spline data is in the container's local space, so the player position is converted first.
    /// The result t lies in 0..1.
    /// </summary>
    private float GetClosestPointOnSpline(Vector3 playerPos)
    {
        // Convert player position to spline's local space
        Vector3 localPos = transform.InverseTransformPoint(playerPos);
        
        // Get closest point on spline (returns t parameter in 0-1 range)
        SplineUtility.GetNearestPoint(spline, localPos, out _, out float t);
        
        return t;
    }

    private Vector3 GetClosestEndKnotGravity(float t)
    {
        // Determine if t is closer to start (0) or end (1) of spline
        if (t < 0.5f)
        {
            // Closer to start knot
            return CalculateGravityAtPosition(0f);
        }
        else
        {
            // Closer to end knot
            return CalculateGravityAtPosition(1f);
        }
    }

    /// <summary>
    /// Calculates the gravity vector at a given spline parameter (0-1).
    /// Interpolates between spline knot gravities based on parameter position.
    /// </summary>
    private Vector3 CalculateGravityAtPosition(float t)
    {
        // Interpolate rotation between knots instead of using physical transform
        Quaternion interpolatedRotation = GetInterpolatedRotation(t);

        // Calculate gravity direction from interpolated rotation, then apply strength
        // The rotation represents the "up" direction of the spline (perpendicular to direction of travel),
        // so gravity points in the opposite direction (down relative to that up direction)
        Vector3 gravityDirection = transform.rotation * interpolatedRotation * Vector3.down;
        // The direction is container rotation times knot rotation applied to down. With both
        // rotations at identity and strength 32, this gives (0, -32, 0).
        Vector3 gravity = gravityDirection * gravityStrength;
        
        // Clean up very small values that should be zero (floating-point precision errors)
        if (Mathf.Abs(gravity.x) < gravityEpsilon) gravity.x = 0f;
        if (Mathf.Abs(gravity.y) < gravityEpsilon) gravity.y = 0f;
        if (Mathf.Abs(gravity.z) < gravityEpsilon) gravity.z = 0f;
        
        // Components under 0.001 become exactly 0, for example a 2e-6 residue left by a 90°
        // rotation.
        return gravity;
    }

    /// <summary>
    /// Gets the interpolated rotation between knots at a given spline parameter (0-1).
    /// Does not depend on the container's physical transform.
    /// </summary>
    private Quaternion GetInterpolatedRotation(float t)
    {
        int knotCount = spline.Count;
        // With fewer than two knots there is nothing to blend, so gravity points straight down in
        // container space.
        if (knotCount < 2)
            return Quaternion.identity;

        // Handle edge cases
        if (t <= 0f)
            return GetKnotRotation(0);
        if (t >= 1f)
            return GetKnotRotation(knotCount - 1);

        // Linear interpolation for even spacing between knots (0 to 1)
        float stepSize = 1f / (knotCount - 1);
        // Knots are treated as evenly spaced in t whatever their segment lengths. For example, 5
        // knots give stepSize 0.25, so t = 0.6 falls in segment 2 with segmentT 0.4. Min keeps the
        // index on the last segment.
        int segmentIndex = Mathf.Min(knotCount - 2, Mathf.FloorToInt(t / stepSize));
        int nextIndex = segmentIndex + 1;
        float segmentT = (t - segmentIndex * stepSize) / stepSize;

        Quaternion startRot = GetKnotRotation(segmentIndex);
        Quaternion endRot = GetKnotRotation(nextIndex);

        // Interpolate using Slerp (spherical linear interpolation) for rotations
        // This doesn't use the physical transform - just interpolates the gravity rotations
        return Quaternion.Slerp(startRot, endRot, segmentT);
    }

    /// <summary>
    /// Gets the rotation for a specific knot (returns local rotation, without container's transform applied).
    /// </summary>
    private Quaternion GetKnotRotation(int knotIndex)
    {
        BezierKnot knot = spline[knotIndex];
        // This is the rotation as stored in the spline; callers apply the container transform.
        return knot.Rotation;
    }

    /// <summary>
    /// Gets the world position on the spline at parameter t (0-1).
    /// </summary>
    public Vector3 GetWorldPositionAtSplineParameter(float t)
    {
        Vector3 localPos = SplineUtility.EvaluatePosition(spline, t);
        return transform.TransformPoint(localPos);
    }

    /// <summary>
    /// Gets the world-space direction vectors from a local rotation (for debugging/visualization).
    /// </summary>
    private void GetWorldDirectionsFromRotation(Quaternion localRotation, out Vector3 forward, out Vector3 up, out Vector3 right)
    {
        Quaternion worldRot = transform.rotation * localRotation;
        forward = worldRot * Vector3.forward;
        up = worldRot * Vector3.up;
        right = worldRot * Vector3.right;
    }

    private void OnDrawGizmos()
    {
        // Ensure splineContainer is assigned
        if (splineContainer == null)
        {
            // Awake does not run in edit mode, so the gizmo code fetches the container itself.
            splineContainer = GetComponent<SplineContainer>();
        }

        if (splineContainer == null || splineContainer.Spline == null) return;

        DrawGravityVectors();
        // Draw player position indicator if player is inside
        if (playerInside && playerData != null)
        {
            // The marker sits on the spline at the last stored progress, not at the player's own
            // position.
            Vector3 playerWorldPos = GetWorldPositionAtSplineParameter(progress);
            Gizmos.color = gravityEffectActive ? Color.green : Color.red;
            Gizmos.DrawSphere(playerWorldPos, 0.3f);

            if (gravityEffectActive)
            {
                Vector3 gravity = CalculateGravityAtPosition(progress);
                Vector3 gravityDir = gravity.normalized;
                Vector3 gravityVector = gravityDir * gravityVectorLength * 1.5f;
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(playerWorldPos, playerWorldPos + gravityVector);
                DrawArrowHead(playerWorldPos + gravityVector, -gravityVector.normalized, 0.15f);
            }
        }
    }

    private void DrawGravityVectors()
    {
        // Draw gravity vectors at each knot interval
        for (int i = 0; i <= splineResolution; i++)
        {
            // splineResolution must be above 0. A value of 20 gives 21 samples at t = 0, 0.05, ...
            // 1.
            float t = (float)i / splineResolution; // Normalized spline position (0 to 1)
            Vector3 worldPos = GetWorldPositionAtSplineParameter(t);

            // Get interpolated rotation and calculate gravity using our method (doesn't depend on physical transform)
            Quaternion localRotation = GetInterpolatedRotation(t);
            
            // Calculate gravity from the rotation (doesn't depend on physical transform)
            GetWorldDirectionsFromRotation(localRotation, out Vector3 _, out Vector3 up, out Vector3 _);
            // Same direction as CalculateGravityAtPosition, but without strength or epsilon
            // cleanup, scaled to gravityVectorLength for display.
            Vector3 gravity = -up.normalized * gravityVectorLength; // Gravity points down relative to up direction

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(worldPos, worldPos + gravity);

            // Draw arrow head for visibility
            DrawArrowHead(worldPos + gravity, -gravity.normalized, 0.1f);
        }
    }

    private void DrawArrowHead(Vector3 position, Vector3 direction, float size)
    {
        Vector3 right = Vector3.Cross(direction, Vector3.up).normalized;
        // When the direction is parallel to world up, the cross product is zero, so world right is
        // used instead.
        if (right.magnitude < 0.001f)
            right = Vector3.Cross(direction, Vector3.right).normalized;
        Vector3 up = Vector3.Cross(direction, right).normalized;

        Gizmos.DrawLine(position, position + (right + direction) * size);
        Gizmos.DrawLine(position, position + (-right + direction) * size);
        Gizmos.DrawLine(position, position + (up + direction) * size);
        Gizmos.DrawLine(position, position + (-up + direction) * size);
    }

    /// <summary>
    /// Draws the raw knot rotations, unlike the interpolated samples drawn in OnDrawGizmos.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // Ensure splineContainer is assigned
        if (splineContainer == null)
        {
            splineContainer = GetComponent<SplineContainer>();
        }

        if (splineContainer == null || splineContainer.Spline == null) return;

        // Draw gravity vectors at each knot
        for (int i = 0; i < spline.Count; i++)
        {
            BezierKnot knot = spline[i];
            Vector3 knotPos = transform.TransformPoint(knot.Position);
            GetWorldDirectionsFromRotation(knot.Rotation, out Vector3 _, out Vector3 up, out Vector3 _);
            Vector3 gravity = -up * gravityVectorLength * 0.8f;

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(knotPos, knotPos + gravity);
            DrawArrowHead(knotPos + gravity, -gravity.normalized, 0.1f);
        }
    }
}
