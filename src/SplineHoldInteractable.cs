/*
 * Moves this object along the first spline of a container while the player holds it, turning the
 * pull toward a point in front of the camera into a speed along the spline's tangent.
 * HoldingInteractUpdate adds that pull to velocityL each frame and calls UpdatePosition. After
 * release, OnUpdate keeps calling UpdatePosition with gravity and a fixed damping until the speed
 * stays near zero for half a second. tProgress is the shared normalized position, advanced by
 * converting it to world length, adding speed times frame time and converting back.
 */
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.Events;
using Unity.Mathematics;

public class SplineHoldInteractable : HoldInteractable
{
    [Header("Spline Settings")]
    [SerializeField] private SplineContainer splineContainer;
    [SerializeField] private bool closedSpline;

    [SerializeField] private float pullStrength = 10f;
    [SerializeField] private float drag = 5f;

    [Header("Progress Event Settings")]
    [SerializeField] private float progressRangeMin = 0.8f;
    [SerializeField] private float progressRangeMax = 1f;
    public UnityEvent onProgressInRange;
    public UnityEvent onProgressOutOfRange;

    public UnityEvent onStartHold;
    public UnityEvent onEndHold;

    [Header("Gravity Settings")]
    [SerializeField] private bool useGravity = true;

    private Spline targetSpline;
    private float interactDist;
    private bool active;
    private float velocityL;
    private bool isInRange;

    private bool isholding;

    private bool hasStartHoldFired;
    private bool hasEndHoldFired;


    private float standstillTimer;
    private const float standstillDuration = 0.5f;

    public float tProgress;

    private void Start()
    {
        InitializeSpline();
    }

    private void InitializeSpline()
    {
        // Only the first spline in the container is used, and placing the object at the serialized
        // tProgress makes that value the start position.
        targetSpline = splineContainer.Splines[0];
        UpdateTransform(tProgress);
    }

    public override void HoldingInteractUpdate()
    {
        PlayerData.instace.playerController.ForceMouseSensitivity(0.5f);
        // The pull points from this object to a point interactDist ahead of the camera; only its
        // direction is used, scaled to pullStrength, so aiming farther away does not pull harder.
        Vector3 velocity = CalculateInteractPoint() - transform.position;
        float projectedVelocity = ProjectVelocityOntoSpline(velocity.normalized * pullStrength);

        velocityL += projectedVelocity * Time.deltaTime;

        UpdatePosition();
    }

    private Vector3 CalculateInteractPoint()
    {
        Vector3 cameraPosition = PlayerData.instace.playerCameraTransform.position;
        Vector3 cameraForward = PlayerData.instace.playerCameraTransform.forward.normalized;
        return cameraPosition + cameraForward * interactDist;
    }

    private void UpdatePosition()
    {
        // Aiming more than one unit away from the object sets the base class's forceCancel flag,
        // but the move below still runs this frame.
        if(IsInteractionCancelled())
        {
            forceCancel = true;
        }

        // Example: with a world length of 10, tProgress 0.5, velocityL 2 and a frame time of 0.02,
        // the new length is 5.04 and the new progress is 0.504.
        float newLength = IntervalToLength(tProgress) + velocityL * Time.deltaTime;
        float newTProgress = LengthToInterval(newLength);

        AdjustProgressAndVelocity(ref newTProgress);
        UpdateTransform(newTProgress);
        // While held, drag 5 at a frame time of 0.02 keeps 90% of the speed each frame; after
        // release the fixed factor 3 keeps 94%.
        if (isholding)
        {
            velocityL *= (1 - drag * Time.deltaTime);
        }
        else
        {
            velocityL *= (1 - 3 * Time.deltaTime);
        }
        CheckProgressRange();
    }

    private void AdjustProgressAndVelocity(ref float newTProgress)
    {
        // On a closed spline progress wraps: 1.2 becomes 0.2, and -0.3, which C#'s remainder
        // leaves negative, becomes 0.7; speed is kept so motion continues around the loop.
        if (closedSpline)
        {
            newTProgress %= 1f;
            if (newTProgress < 0f)
                newTProgress += 1f;
            tProgress = newTProgress;
        }
        else
        {
            // On an open spline the ends act as stops: progress is clamped and only speed pointing
            // back inside is kept, so at 1 a positive speed becomes 0.
            if (newTProgress <= 0f)
            {
                tProgress = 0f;
                velocityL = Mathf.Max(0f, velocityL);
            }
            else if (newTProgress >= 1f)
            {
                tProgress = 1f;
                velocityL = Mathf.Min(0f, velocityL);
            }
            else
            {
                tProgress = newTProgress;
            }
        }
    }

    private void UpdateTransform(float progress)
    {
        // The spline is evaluated in the container's local space, so position and tangent are
        // moved into world space before placing the object and facing it along the curve.
        transform.position = splineContainer.transform.TransformPoint(targetSpline.EvaluatePosition(progress));
        transform.forward = splineContainer.transform.TransformDirection(targetSpline.EvaluateTangent(progress));
    }

    public override void StartInteract()
    {
        this.interactDist = Vector3.Distance(PlayerData.instace.playerCameraTransform.position, transform.position);
        active = true;
        isholding = true;
        // The start event fires only once until OnUpdate sees the object come to rest, so grabbing
        // it again while it still slides does not repeat it.
        if(!hasStartHoldFired)
        {
            this.onStartHold?.Invoke();
            hasStartHoldFired = true;
        }
        hasEndHoldFired = false;
    }

    protected override void EndInteract()
    {
        PlayerData.instace.playerController.ForceMouseSensitivity(1f);

        isholding = false;
        if (!hasEndHoldFired)
        {
            this.onEndHold?.Invoke();
            hasEndHoldFired = true;
        }
    }

    private float ProjectVelocityOntoSpline(Vector3 vel)
    {
        if (vel == Vector3.zero)
        {
            return 0f;
        }

        // The tangent is normalized and turned by the container's rotation only, so the result is
        // the world-space component of vel along the curve.
        Vector3 dir = targetSpline.EvaluateTangent(tProgress);
        dir = splineContainer.transform.rotation * dir.normalized;

        return Vector3.Dot(vel, dir);
    }
    private void AddGravity()
    {
        if(useGravity)
        {
            // Gravity is a fixed downward pull of 6.81 projected onto the tangent, so it acts most
            // on steep parts of the curve and not at all where the curve is level.
            float gravityAccel = ProjectVelocityOntoSpline(Vector3.down * 6.81f);
            velocityL += gravityAccel * Time.deltaTime;
        }
    }

    protected override void OnUpdate()
    {
        if (active)
        {
            if (!isholding)
            {
                AddGravity();
                UpdatePosition();
                // Speed must stay under 0.01 for standstillDuration of accumulated time, and any
                // faster frame resets the timer; going inactive rearms both hold events.
                if (Mathf.Abs(this.velocityL) < 0.01f)
                {
                    standstillTimer += Time.deltaTime;
                    if (standstillTimer >= standstillDuration)
                    {
                        active = false;

                        hasStartHoldFired = false;
                        hasEndHoldFired = false;
                    }
                }
                else
                {
                    this.standstillTimer = 0f;
                }
            }
        }
    }

    private bool IsInteractionCancelled()
    {
        Vector3 distance = CalculateInteractPoint() - transform.position;
        return distance.magnitude > 1f;
    }

    private void CheckProgressRange()
    {
        // Both bounds are inclusive, and the flag makes each event fire only when progress crosses
        // into or out of the window, not on every frame.
        if (tProgress >= progressRangeMin && tProgress <= progressRangeMax)
        {
            if (!isInRange)
            {
                onProgressInRange?.Invoke();
                isInRange = true;
            }
        }
        else
        {
            if (isInRange)
            {
                onProgressOutOfRange?.Invoke();
                isInRange = false;
            }
        }
    }
    private float IntervalToLength(float interval)
    {
        // The length is measured with the container's world matrix, so velocityL is in world units
        // per second; it is measured again on every call.
        float length = targetSpline.CalculateLength(splineContainer.transform.localToWorldMatrix);

        return interval * length;
    }

    private float LengthToInterval(float length)
    {
        float length2 = targetSpline.CalculateLength(splineContainer.transform.localToWorldMatrix);

        return length / length2;
    }
}
