/*
 * Runs a circular ending scene centred on this object. While it is active, each frame sets the
 * player's gravity to point from the centre out toward the player. The princess sits on a circle
 * of circleRadius in the world Y-Z plane at princessAngle. When the player looks toward the
 * centre, the princess slides toward the point opposite the player. A progress value grows as the
 * princess gets closer to the player's angle and drives a spinning object through a proportional
 * controller. ReachedPrincess freezes progress and spinning, and OnDisable restores downward
 * gravity.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class PrincessEnding : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] private GameObject princessObject;
    [SerializeField] private GameObject rotatingObject;

    [SerializeField] private float circleRadius = 10f;
    [SerializeField] private float lookUpThreshold = 0.8f;
    [SerializeField] private float princessMoveSpeed = 2f;
    [SerializeField] private float princessRotationSpeed = 3f;
    [SerializeField] private AnimationCurve rotationCurve;
    [SerializeField] private Color circleGizmoColor = Color.yellow;

    /// <summary>
    /// At a curve value of 1 this gives 18000 / 360 = 50 full turns.
    /// </summary>
    [SerializeField] private float maxRotation = 18000f;

    [Header("Movement Control")]
    [SerializeField] private bool enablePrincessBackRotation = true;

    [Header("Rotation Control")]
    [SerializeField] private float rotationKp = 2f;
    [SerializeField] private float rotationKi = 0.1f;
    [SerializeField] private float rotationKd = 1f;
    [SerializeField] private float maxRotationSpeed = 1800f;

    [ShowNonSerializedField] private bool isActive;
    [ShowNonSerializedField] private bool reachedPrincess;
    [ShowNonSerializedField] private bool isCloseToPrincess;
    /// <summary>
    /// Angle in radians, measured from +Y toward +Z, the same convention used by
    /// UpdatePrincessPositionOnCircle.
    /// </summary>
    [ReadOnly][SerializeField] private float princessAngle;
    [SerializeField][ProgressBar("Progress", 1, EColor.Orange)] private float princessProgress;

    [SerializeField] public UnityEvent onActivate;

    public UnityEvent<float> onUpdateProgress = new UnityEvent<float>();

    private float currentRotation;
    private float targetRotation;
    private float rotationError;
    #endregion

    #region Properties
    private Transform player => PlayerData.instace.playerTransform;
    private Transform playerCamera => PlayerData.instace.playerCameraTransform;
    #endregion
    /// <summary>
    /// Counts down only while active. For its first 3 seconds the princess moves away even if the
    /// player is not looking up.
    /// </summary>
    private float preloadTimer = 3;
    private void Start()
    {
        if (player != null && princessObject != null)
        {
            // The direction from the player to the centre, so the princess starts on the opposite
            // side of the circle from the player.
            Vector3 direction = -(player.position - transform.position).normalized;
            princessAngle = Mathf.Atan2(direction.z, direction.y);

            UpdatePrincessPositionOnCircle();

            Vector3 directionToPlayer = (player.position - princessObject.transform.position).normalized;
            if (directionToPlayer != Vector3.zero)
            {
                Vector3 up = -PlayerData.instace.playerController.Gravity.normalized;
                // The up axis is the reverse of the current gravity, so she stands upright in the
                // player's frame.
                princessObject.transform.rotation = Quaternion.LookRotation(directionToPlayer, up);
            }
        }

        if (rotatingObject != null)
        {
            // Reads the Z euler angle here, but every later write applies currentRotation about
            // the local X axis.
            currentRotation = rotatingObject.transform.eulerAngles.z;
            targetRotation = currentRotation;
        }
    }

    #region Public Methods
    [Button(enabledMode: EButtonEnableMode.Playmode)]
    public void Activate()
    {
        isActive = true;
        onActivate?.Invoke();

        if (rotatingObject != null)
        {
            // Snaps straight to the curve value for the current progress, so the controller starts
            // with no error instead of spinning up from the start pose.
            targetRotation = rotationCurve.Evaluate(princessProgress) * maxRotation;
            currentRotation = targetRotation;
            rotationError = 0f;
            rotatingObject.transform.localRotation = Quaternion.Euler(currentRotation, 0, 0);
        }
    }

    public void SetEnablePrincessBackRotation(bool isActive)
    {
        enablePrincessBackRotation = isActive;
    }
    #endregion

    #region Logic Methods
    private void Update()
    {
        if (!isActive || player == null || playerCamera == null) return;

        preloadTimer -= Time.deltaTime;
        
        Logic();
        RotatePrincessToFacePlayer();
        UpdateRotatingObject();
    }

    private void Logic()
    {
        if (playerCamera == null) return;

        Vector3 direction = (player.position - transform.position).normalized;
        // Gravity points from the centre out toward the player, with a magnitude of 32, and is
        // recomputed every frame as the player moves.
        PlayerData.instace.playerController.Gravity = direction * 32f;

        Vector3 cameraForward = playerCamera.forward;
        Vector3 magnitudeLookVector = -direction.normalized;
        float dotProduct = Vector3.Dot(cameraForward, magnitudeLookVector);
        // The camera faces the centre within the threshold angle; at 0.8 that is about 37 degrees.
        bool isLookingUp = dotProduct > lookUpThreshold;

        if (enablePrincessBackRotation)
        {
            // & binds tighter than ||, so this reads (not reached and looking up) or the preload
            // timer is still running.
            if (!reachedPrincess & isLookingUp || preloadTimer > 0)
            {

                Vector3 directionToPlayer = player.position - transform.position;
                directionToPlayer.x = 0;
                directionToPlayer = directionToPlayer.normalized;

                // Adding PI aims at the point opposite the player, so looking up pushes the
                // princess away.
                float targetAngle = Mathf.Atan2(directionToPlayer.z, directionToPlayer.y) + Mathf.PI;

                float playerDistanceFactor = Mathf.Abs(Mathf.DeltaAngle(princessAngle * Mathf.Rad2Deg, targetAngle * Mathf.Rad2Deg) * Mathf.Deg2Rad);
                // The speed grows with the angular gap in radians. Example: with a speed of 2 and
                // a gap of PI it is 2 * (1 + 3.14) ≈ 8.28, or about 0.13 of the remaining angle
                // per frame at 60 fps. LerpAngle clamps its factor to 1.
                float adaptiveMoveSpeed = princessMoveSpeed * (1 + playerDistanceFactor);

                float currentDeg = princessAngle * Mathf.Rad2Deg;
                float targetDeg = targetAngle * Mathf.Rad2Deg;
                float interpolatedDeg = Mathf.LerpAngle(currentDeg, targetDeg, adaptiveMoveSpeed * Time.deltaTime);
                princessAngle = interpolatedDeg * Mathf.Deg2Rad;

                UpdatePrincessPositionOnCircle();
            }
        }
        if (!reachedPrincess)
        {
            UpdatePrincessProgress();
        }
    }

    /// <summary>
    /// After this call Logic no longer moves the princess on a look-up (the preload window still
    /// applies) and no longer updates progress, and UpdateRotatingObject stops.
    /// </summary>
    public void ReachedPrincess()
    {
        reachedPrincess = true;
        Debug.LogError("Reached Princess");
    }

    public void boolSetCloseToPrincess(bool isClose)
    {
        isCloseToPrincess = isClose;
    }

    private void RotatePrincessToFacePlayer()
    {
        if (player == null || princessObject == null) return;

        Vector3 upDirection = (transform.position - princessObject.transform.position).normalized;
        // Flattening onto the plane that faces the centre keeps her standing on the ring while she
        // turns.
        Vector3 directionToPlayer = Vector3.ProjectOnPlane(player.position - princessObject.transform.position, upDirection);
        // Stops LookRotation from getting a near-zero vector when the player is straight along her
        // up axis.
        if (directionToPlayer.sqrMagnitude < 0.001f) return;

        Quaternion targetRotation = Quaternion.LookRotation(directionToPlayer.normalized, upDirection);
        // A fixed -90 degree tilt about X, applied after the look rotation.
        Quaternion addedRotation = Quaternion.Euler(-90, 0, 0);
        targetRotation *= addedRotation;

        // Slerp by speed times deltaTime eases her toward the target, covering a share of the
        // remaining turn each frame.
        princessObject.transform.rotation = Quaternion.Slerp(
            princessObject.transform.rotation,
            targetRotation,
            princessRotationSpeed * Time.deltaTime
        );
    }

    private void UpdateRotatingObject()
    {
        if (rotatingObject == null || reachedPrincess) return;

        // Only the proportional term is applied, capped at maxRotationSpeed degrees per second.
        // Example: target 1800 and current 0 with Kp 2 give 3600, which is clamped to 1800, so a
        // 0.02 s frame adds 36 degrees.
        targetRotation = rotationCurve.Evaluate(princessProgress) * maxRotation;
        rotationError = targetRotation - currentRotation;

        float proportional = rotationKp * rotationError;
        proportional = Mathf.Clamp(proportional, -maxRotationSpeed, maxRotationSpeed);

        currentRotation += proportional * Time.deltaTime;
        rotatingObject.transform.localRotation = Quaternion.Euler(currentRotation, 0, 0);
    }

    private void UpdatePrincessPositionOnCircle()
    {
        Vector3 offset = new Vector3(
            0,
            Mathf.Cos(princessAngle) * circleRadius,
            Mathf.Sin(princessAngle) * circleRadius
        );
        princessObject.transform.position = transform.position + offset;
    }

    private void UpdatePrincessProgress()
    {
        if (player == null) return;

        Vector3 playerDir = player.position - transform.position;
        playerDir.x = 0;
        playerDir = playerDir.normalized;

        float playerAngle = Mathf.Atan2(playerDir.z, playerDir.y);
        // Arc length between the princess and the player, after wrapping the angle difference to
        // (-PI, PI].
        float angularDistance = Mathf.Abs(NormalizeAngle(princessAngle - playerAngle)) * circleRadius;
        float maxAngularDistance = Mathf.PI * circleRadius;
        // Example: a 90 degree gap gives 1 - 0.5 = 0.5, and a 45 degree gap gives 0.75, which
        // SmoothStep turns into 3(0.75)^2 - 2(0.75)^3 ≈ 0.84. Opposite points give 0 and the same
        // point gives 1.
        float normalizedDistance = 1f - (angularDistance / maxAngularDistance);

        float epsilon = 0.0001f;
        // Clamping before SmoothStep keeps progress strictly inside 0 and 1.
        princessProgress = Mathf.Clamp(normalizedDistance, epsilon, 1f - epsilon);
        princessProgress = Mathf.SmoothStep(0f, 1f, princessProgress); 

        onUpdateProgress?.Invoke(princessProgress);
    }

    private float NormalizeAngle(float angle)
    {
        // Wraps any angle into (-PI, PI] through sin and cos. For example, 3PI/2 becomes -PI/2.
        return Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle));
    }

    /// <summary>
    /// Restores the default downward gravity and deactivates, doing so only once because of the
    /// isActive guard.
    /// </summary>
    private void EndLogic()
    {
        if (isActive)
        {
            PlayerData.instace.playerController.Gravity = Vector3.down * 32f;
            isActive = false;
        }
    }
    #endregion

    #region Unity Callbacks
    private void OnDisable()
    {
        // Gravity is reset whenever this component is disabled, whether or not the scene was
        // active.
        if (PlayerData.instace?.playerController != null)
        {
            PlayerData.instace.playerController.Gravity = Vector3.down * 32f;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = circleGizmoColor;

        Vector3 previousPoint = transform.position + new Vector3(0, circleRadius, 0);
        // Draws 64 segments from +Y around the Y-Z plane, matching the princess's circle.
        for (int i = 1; i <= 64; i++)
        {
            float angle = (i / 64f) * Mathf.PI * 2;
            Vector3 currentPoint = transform.position + new Vector3(
                0,
                Mathf.Cos(angle) * circleRadius,
                Mathf.Sin(angle) * circleRadius
            );
            Gizmos.DrawLine(previousPoint, currentPoint);
            previousPoint = currentPoint;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.5f);

        if (princessObject != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(princessObject.transform.position, 0.3f);

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, princessObject.transform.position);
        }
    }
    #endregion
}
