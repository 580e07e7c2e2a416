/*
 * Hands the player's look input to an object's rotation while they interact with it. StartInteract
 * can enter a seat, marks interaction, blocks the player's other interactions and starts a timer
 * after which exiting is allowed. Each frame during interaction, look input becomes a target
 * angular velocity, which is smoothed. Start and stop moving events fire on changes, and yaw and
 * pitch are integrated, clamped and written as the object's local rotation. Pressing interact once
 * exiting is allowed calls EndInteract, which leaves the seat and, after a short delay, gives
 * interaction back. Lights are a flag with paired on and off events.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class RotatableObject : MonoBehaviour
{
    [ReadOnly] public bool isInteracting;
    [ReadOnly] public bool isAlight;
    [ReadOnly] public bool canExit;
    [ReadOnly] public bool isMoving;

    [SerializeField] private bool startAlight = true;

    [Header("Seat Settings")]
    [SerializeField] private bool useSeat;
    [SerializeField, ShowIf("useSeat")] private UboatSeat seat;
    /// <summary>
    /// SmoothDamp's own rate of change for currentRotationVelocity; it must persist between frames
    /// for the smoothing to work.
    /// </summary>
    Vector2 rotationVelocitySmoothDamp = Vector2.zero;

    [SerializeField] private GameObject rotateObj; // Usually the head

    [Header("Rotation Constraints")]
    [SerializeField] private bool useVerticalClamp = true;
    [SerializeField, ShowIf("useVerticalClamp")] private float minVerticalAngle = -45f;
    [SerializeField, ShowIf("useVerticalClamp")] private float maxVerticalAngle = 45f;

    [SerializeField] private bool useHorizontalClamp = true;
    [SerializeField, ShowIf("useHorizontalClamp")] private float minHorizontalAngle = -45f;
    [SerializeField, ShowIf("useHorizontalClamp")] private float maxHorizontalAngle = 45f;

    [Space(10)]
    [Header("Rotation Feel")]
    [SerializeField] private float maxDegreesPerSecond = 35f;
    [SerializeField] private float velocitySmoothTime = 0.1f;

    /// <summary>
    /// Smoothed angular velocity in degrees per second: x drives yaw, y drives pitch.
    /// </summary>
    private Vector2 currentRotationVelocity = Vector2.zero;

    [Header("Movement Detection")]
    [SerializeField] private float movementThreshold = 0.1f;
    [SerializeField] private float lerpSpeed = 2f;
    [SerializeField] private float clampRotation = 45f;

    [Header("Events")]
    [SerializeField] private UnityEvent onInteractWhileSeated;
    [SerializeField] private UnityEvent OnStartInteract;
    [SerializeField] private UnityEvent OnEndInteract;

    [Header("Movement Events")]
    [SerializeField] private UnityEvent OnStartMoving;
    [SerializeField] private UnityEvent OnStopMoving;

    [Header("Light Events")]
    [SerializeField] private UnityEvent turnOnLightEvent;
    [SerializeField] private UnityEvent turnOffLightEvent;

    [Header("Gizmo Settings")]
    [SerializeField] private bool showGizmos = true;
    [SerializeField] private float gizmoRadius = 2f;
    [SerializeField] private Color horizontalGizmoColor = Color.blue;
    [SerializeField] private Color verticalGizmoColor = Color.red;
    [SerializeField] private Color currentRotationColor = Color.green;

    private float currentYRotation;
    private float baseYRotation;

    private float currentYaw;
    private float currentPitch;

    private OptionsData optionsData => OptionsData.LoadData();

    private void Start()
    {
        // Without a target object, Start neither sets isAlight nor fires a light event, and the
        // base yaw stays 0.
        if (rotateObj == null)
        {
            return;
        }

        isAlight = startAlight;

        if (startAlight)
        {
            turnOnLightEvent?.Invoke();
        }
        else
        {
            turnOffLightEvent?.Invoke();
        }

        // The starting local yaw is the centre of the horizontal clamp range. Pitch starts at 0
        // and is clamped in absolute terms.
        baseYRotation = rotateObj.transform.localEulerAngles.y;
        currentYaw = baseYRotation;
    }

    private void Update()
    {
        if (isInteracting)
            HoldingInteractUpdate();
    }

    public void TurnOnLights()
    {
        isAlight = true;
        turnOnLightEvent?.Invoke();
    }

    public void TurnOffLights()
    {
        isAlight = false;
        turnOffLightEvent?.Invoke();
    }

    public void StartInteractAction()
    {
        StartInteract();
    }

    public void StopInteractAction()
    {
        EndInteract();
    }

    private void HoldingInteractUpdate()
    {
        // canExit becomes true only 0.55 s after StartInteract, so earlier presses are ignored.
        // Rotation still runs for the rest of this frame and during the exit delay, because
        // isInteracting stays true until InteractionCooldown clears it.
        if (InputManager.Instance.Input.Player.Interact.WasPressedThisFrame() && !PlayerData.instace.isPaused && canExit)
        {
            onInteractWhileSeated?.Invoke();
            EndInteract();
        }

        // Combined rotation update with smoothing
        var lookInput = InputManager.Instance.Input.Player.Look.ReadValue<Vector2>();
        float cappedMagnitude = Mathf.Min(lookInput.magnitude, 1f);
        // Input strength is capped at 1 while its direction is kept. Input (3, 4) has magnitude 5,
        // giving (0.6, 0.8) × 35 = (21, 28) deg/s; input (0.3, 0.4) has magnitude 0.5, giving
        // (10.5, 14).
        Vector2 targetVelocity = lookInput.normalized * cappedMagnitude * (maxDegreesPerSecond);

        // Eases the velocity toward the target over about velocitySmoothTime seconds, so the
        // rotation speeds up and slows down gradually.
        currentRotationVelocity = Vector2.SmoothDamp(
            currentRotationVelocity,
            targetVelocity,
            ref rotationVelocitySmoothDamp,
            velocitySmoothTime
        );

        // Check for movement start/stop
        CheckMovementState();

        // Update rotation values
        currentYaw += currentRotationVelocity.x * Time.deltaTime;
        // Positive y input raises pitch, and the pitch is negated into the X Euler angle below.
        currentPitch += currentRotationVelocity.y * Time.deltaTime;

        if (useHorizontalClamp)
        {
            // Limits are offset from the base yaw: with a base of 90 and limits of ±45, yaw stays
            // within 45 to 135.
            currentYaw = Mathf.Clamp(
                currentYaw,
                baseYRotation + minHorizontalAngle,
                baseYRotation + maxHorizontalAngle
            );
        }

        if (useVerticalClamp)
        {
            currentPitch = Mathf.Clamp(currentPitch, minVerticalAngle, maxVerticalAngle);
        }

        // Create quaternion from rotations
        rotateObj.transform.localRotation = Quaternion.Euler(
            -currentPitch,                // Pitch (up/down)
            currentYaw,               // Yaw (left/right)
            0                   // Roll (no roll)
        );
    }

    private void CheckMovementState()
    {
        // Reflects this frame's smoothed speed. Events fire only on a change of state, so each
        // start event is followed by at most one stop event.
        bool wasMoving = currentRotationVelocity.magnitude > movementThreshold;

        if (wasMoving && !isMoving)
        {
            // Started moving
            isMoving = true;
            OnStartMoving?.Invoke();
        }
        else if (!wasMoving && isMoving)
        {
            // Stopped moving
            isMoving = false;
            OnStopMoving?.Invoke();
        }
    }

    public void StartInteract()
    {
        if(seat != null)
        {
            seat.EnterSeat();
        }

        isInteracting = true;
        canExit = false;
        OnStartInteract?.Invoke();

        // Cancels a pending InteractionCooldown from an earlier exit, so it cannot clear
        // isInteracting or give interaction back after this new start. It also restarts
        // ExitCooldown.
        StopAllCoroutines();
        StartCoroutine(ExitCooldown());
        PlayerData.instace.canInteract = false;
    }

    protected void EndInteract()
    {
        if(seat != null)
        {
            seat.ExitSeat();
        }

        OnEndInteract?.Invoke();
        // isInteracting, canInteract and the stop event are handled in InteractionCooldown, 0.025
        // s later.
        StartCoroutine(InteractionCooldown());
    }

    IEnumerator ExitCooldown()
    {
        yield return new WaitForSeconds(0.55f);
        canExit = true;
        yield return null;
    }

    IEnumerator InteractionCooldown()
    {
        yield return new WaitForSeconds(0.025f);
        isMoving = false;
        // Fires even if the object was not moving, so listeners always get a stop at the end.
        OnStopMoving?.Invoke(); 
        PlayerData.instace.canInteract = true;
        isInteracting = false;
        yield return null;
    }

    private void OnDestroy()
    {
        // Runs whether or not the player is interacting, so the seat exit and OnEndInteract also
        // fire here.
        EndInteract();
    }

    private void OnDisable()
    {
        EndInteract();
        // InteractionCooldown cannot start on a disabled object, so a player still using it gets
        // interaction back here.
        if (isInteracting)
        {
            PlayerData.instace.canInteract = true;
            isInteracting = false;
        }
    }
}
