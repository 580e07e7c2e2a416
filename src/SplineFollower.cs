/*
 * Moves a cart along the first spline of this object's SplineContainer, chasing the spline point
 * nearest the player shifted by meterOffset. Position is kept both as a 0–1 interval (currentT)
 * and a length (currentL), converted through the total spline length. Each frame the camera check
 * may switch following off, then UpdateSplineFollowing teleports, accelerates or steps directly
 * toward the target, applies the one-way limit and places the cart.
 */
using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;
using Unity.VisualScripting;

[RequireComponent(typeof(SplineContainer))]
public class SplineFollower : MonoBehaviour
{
    [Header("Movement Settings")]
    [Tooltip("Enable or disable the following behavior.")]
    public bool followEnable = false;
    /// <summary>
    /// When false, Update returns at once, skipping the camera check and the velocity reset too;
    /// EnableFollow and DisableFollow set it together with followEnable.
    /// </summary>
    [SerializeField] private bool isEnabled = true;
    
    [Header("Cart Settings")]
    [Tooltip("The GameObject that represents the cart to move along the spline.")]
    public GameObject cart;

    [Tooltip("Makes the Spline Use Acceleration for smoother riding")]
    [SerializeField] private bool useAcceleration = true;

    [Tooltip("Whether to ignore the spline following if the player is far away.")]
    [SerializeField] private bool IgnoreIfPlayerFar;
    [Tooltip("Makes the Cart face the direction of the spline")]
    [SerializeField] private bool faceSpline = true;
    
    [Tooltip("Makes the Spline only ever go one way")]
    [SerializeField] private bool neverGoBack;

    [Tooltip("Multiplier for the acceleration towards the target point on the spline.")]
    [SerializeField] private float accelerationMultiplier = 1f;

    [Tooltip("Drag factor to apply to the cart's movement.")]
    [SerializeField] private float dragL = 0.8f;

    [Tooltip("Offset in meters for the cart to stay ahead or behind the target point on the spline.")]
    [Range(-100.0f, 100f)]
    [SerializeField] private float meterOffset;

    [SerializeField] private bool stopWhenSeen = false;

    [Header("Advanced Settings")]
    [Tooltip("Maximum distance before teleporting cart to target (prevents runaway behavior)")]
    [SerializeField] private float maxDistanceBeforeTeleport = 30f;

    [Tooltip("Dead zone where no acceleration is applied")]
    [SerializeField] private float deadZone = 0.5f;

    [Tooltip("Speed when not using acceleration")]
    [SerializeField] private float directFollowSpeed = 5f;

    // --- Internal State ---
    private Spline targetSpline;
    private float targetT;
    private float3 targetPos;
    private float targetL;

    private float velocityL;
    private float currentL;
    private float currentT;
    private float accelerationL;
    private float3 finalCartPos;
    private float storedT;
    private bool movingOfCam;
    private bool wasFollowingLastFrame;
    private bool wasUsingAcceleration = true;


    public void EnableFollow()
    {
        isEnabled = true;
        followEnable = true;
    }

    public void DisableFollow()
    {
        isEnabled = false;
        followEnable = false;
    }

    void Start()
    {
        // Get the spline from the SplineContainer
        targetSpline = GetComponent<SplineContainer>().Splines[0];
        movingOfCam = stopWhenSeen;

        // Initialize cart at the closest point
        if (cart != null)
        {
            Vector3 localCartPos = transform.InverseTransformPoint(cart.transform.position);
            // Searching in the container's local space matches the spline's own coordinates, and
            // the result seeds currentT and currentL so following starts from where the cart
            // already is.
            SplineUtility.GetNearestPoint(targetSpline, localCartPos, out _, out currentT);
            currentL = IntervalToLength(currentT);
        }
    }

    void Update()
    {
        if (!isEnabled) return;

        HandleCameraVisibilityCheck();
        
        if (followEnable)
        {
            UpdateSplineFollowing();
        }
        else
        {
            velocityL = 0f;
        }
    
        wasFollowingLastFrame = followEnable;
    }
    
    private void HandleCameraVisibilityCheck()
    {
        if (movingOfCam)
        {
            Vector3 toCart = (PlayerData.instace.playerTransform.position - cart.transform.position).normalized;
            // toCart points from the cart to the player, so looking straight at the cart gives -1;
            // following stops while the view is within about 60 degrees of the cart (dot below
            // -0.5).
            followEnable = Vector3.Dot(toCart, PlayerData.instace.playerCameraTransform.forward) >= -0.5f;
        }
    }

    private void UpdateSplineFollowing()
    {
        if (PlayerData.instace.playerTransform == null)
            return;
        
        // Find closest position on spline to player
        Vector3 localPlayerPos = transform.InverseTransformPoint(PlayerData.instace.playerTransform.position);
        SplineUtility.GetNearestPoint(targetSpline, localPlayerPos, out targetPos, out targetT);
        // targetL is not clamped; an offset past either end is absorbed by the clamp in the
        // movement methods.
        targetL = IntervalToLength(targetT) + meterOffset;

        // Check if we should teleport instead of accelerating (prevents runaway behavior)
        if (Mathf.Abs(currentL - targetL) > maxDistanceBeforeTeleport)
        {
            // This return also skips the one-way limit and UpdateCartTransform, leaving the cart
            // where it was until the player is back within range.
            if (IgnoreIfPlayerFar)
                return;

            TeleportToTarget();
            return;
        }

        // Different movement logic based on mode
        if (useAcceleration)
        {
            UpdateAcceleratedMovement();
        }
        else
        {
            UpdateDirectMovement();
        }

        // A step below storedT from accelerated or direct movement is undone, then storedT records
        // the new maximum; the teleport path returns before this.
        if (neverGoBack && storedT > currentT)
        {
            currentT = storedT;
            currentL = IntervalToLength(currentT);
        }

        if (neverGoBack)
        {
            storedT = Mathf.Max(storedT, currentT);
        }
        
        UpdateCartTransform();
    }

    /// <summary>
    /// Velocity changes by acceleration outside deadZone, an extra pull toward zero inside it, and
    /// per-frame drag; with dragL 0.8 at 0.02 s a frame keeps 98.4% of velocity.
    /// </summary>
    private void UpdateAcceleratedMovement()
    {
        // Distance from current position to target
        float distanceL = targetL - currentL;

        // Only apply acceleration if we're outside the dead zone
        if (Mathf.Abs(distanceL) < deadZone)
        {
            // Inside dead zone - start decelerating (reduce velocity)
            velocityL = Mathf.Lerp(velocityL, 0, dragL * Time.deltaTime * 2f);
        }
        else
        {
            // Apply directional acceleration toward target
            accelerationL = Mathf.Clamp(distanceL, -1f, 1f) * accelerationMultiplier;
            // Clamping the gap caps acceleration at accelerationMultiplier from one metre on: a
            // 0.3 m gap gives 0.3 times it, a 10 m gap 1 times.
            velocityL += accelerationL * Time.deltaTime;
        }

        // Apply drag
        velocityL *= (1f - dragL * Time.deltaTime);

        // Update position along spline
        currentL += velocityL * Time.deltaTime;

        // Convert back to interpolation value
        currentT = LengthToInterval(currentL);
        
        // Clamp to valid range
        currentT = Mathf.Clamp01(currentT);
        currentL = IntervalToLength(currentT);
    }

    private void UpdateDirectMovement()
    {
        // velocityL is unused here; it is zeroed when following just resumed or the mode changed,
        // so a later switch to accelerated mode starts from rest.
        if (!wasFollowingLastFrame || useAcceleration != wasUsingAcceleration)
            velocityL = 0f;
            
        // Direct movement toward target at constant speed
        float distanceL = targetL - currentL;
        float maxMoveAmount = directFollowSpeed * Time.deltaTime;
    
        // Move directly toward target, but don't overshoot
        if (Mathf.Abs(distanceL) > deadZone)
        {
            // A step never passes the target: at speed 5 and 0.02 s a 0.7 m gap shrinks by 0.1 m,
            // and nothing moves once the gap is within deadZone.
            float moveAmount = Mathf.Sign(distanceL) * Mathf.Min(maxMoveAmount, Mathf.Abs(distanceL));
            currentL += moveAmount;
        }
    
        // Convert back to interpolation value
        currentT = LengthToInterval(currentL);
    
        // Clamp to valid range
        currentT = Mathf.Clamp01(currentT);
        currentL = IntervalToLength(currentT);
    }

    private void TeleportToTarget()
    {
        currentT = LengthToInterval(targetL);
        currentT = Mathf.Clamp01(currentT);
        currentL = IntervalToLength(currentT);
        velocityL = 0f;
    }

    private void UpdateCartTransform()
    {
        // Evaluate the spline at the given t value
        SplineUtility.Evaluate(targetSpline, currentT, out finalCartPos, out float3 tangent, out float3 up);

        // Convert spline-relative position into world space and set cart position
        cart.transform.position = transform.TransformPoint(finalCartPos);

        // Optional: rotate the cart to align with the spline curve
        if (faceSpline && (tangent.x != 0 || tangent.y != 0|| tangent.z != 0))
        {
            // Evaluate returns local position, tangent and up, hence the conversions to world
            // space; rotation is skipped when either direction is near zero, as LookRotation needs
            // both.
            Vector3 worldUp = transform.TransformDirection(up);
            Vector3 fwd = transform.TransformDirection(math.normalize(tangent));
            if (fwd.sqrMagnitude > 0.0001f && worldUp.sqrMagnitude > 0.0001f)
            {
                cart.transform.rotation = Quaternion.LookRotation(fwd, worldUp);
            }
        }
        // Set only on frames that reach this method; UpdateDirectMovement compares against it to
        // detect a mode switch.
        wasUsingAcceleration = useAcceleration;
    }

    private float IntervalToLength(float interval)
    {
        // Interval and length are taken as proportional: 0.25 on a 40 m spline is 10 m;
        // LengthToInterval returns 0 for a zero-length spline.
        return interval * targetSpline.GetLength();
    }

    private float LengthToInterval(float length)
    {
        float totalLength = targetSpline.GetLength();
        return totalLength > 0 ? length / totalLength : 0f;
    }

    /// <summary>
    /// For half a second the cart may move backward and, with stopWhenSeen, ignore the camera;
    /// after EnableNeverGoBack the next following update sets storedT to the cart's interval,
    /// making it the new floor.
    /// </summary>
    public void ResetNeverGoBack()
    {
        if (stopWhenSeen)
            movingOfCam = false;
            
        neverGoBack = false;
        followEnable = true;
        storedT = 0;
        velocityL = 0;
        
        Invoke("EnableNeverGoBack", .5f);
    }

    private void EnableNeverGoBack()
    {
        if (stopWhenSeen)
            movingOfCam = true;
        
        neverGoBack = true;
    }

    void OnDrawGizmosSelected()
    {
        if (targetSpline == null) return;

        // Draw target point on spline
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.TransformPoint(targetPos), 0.3f);

        // Draw velocity direction
        Gizmos.color = Color.yellow;
        if (cart != null)
        {
            // The line's length is velocityL along the cart's forward axis, so it points backward
            // when velocity is negative.
            Gizmos.DrawLine(cart.transform.position, cart.transform.position + (cart.transform.forward * velocityL));
        }

        // Draw final cart position
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.TransformPoint(finalCartPos), 0.2f);
    }
}
