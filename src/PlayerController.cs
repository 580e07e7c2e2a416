using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KinematicCharacterController;

using UnityEngine.SceneManagement;





public class PlayerController : MonoBehaviour, ICharacterController
{
    /// <summary>
    /// An event that triggers when the player walks off of a ledge.
    /// </summary>
    public delegate void LeaveGround();
    /// <summary>
    /// An event that triggers when the player walks off of a ledge.
    /// </summary>
    public static event LeaveGround OnLeaveGround;
    /// <summary>
    /// An event that triggers when the player lands on the ground.
    /// </summary>
    public delegate void GetGroundHit(GameObject objectHit);
    /// <summary>
    /// An event that triggers when the player lands on the ground.
    /// </summary>
    public static event GetGroundHit OnGetGroundHit;
    /// <summary>
    /// Set when the player has movement input on stable ground but barely moves.
    /// </summary>
    private bool isBlocked;
    /// <summary>
    /// The Character Motor for the kinematic charatcer systems.
    /// </summary>
    public KinematicCharacterMotor Motor;
    /// <summary>
    /// The player object that is updated by this object.
    /// </summary>
    public Player player;

    [Header("Stable Movement")]
    public float MaxStableMoveSpeed = 10f;
    public float StableMovementSharpness = 15f;
    public float OrientationSharpness = 10f;
    public bool enableNullCancelMovement = true;
    [Header("Air Movement")]
    public float MaxAirMoveSpeed = 15f;
    public float AirAccelerationSpeed = 15f;
    public float Drag = 0.1f;
    public float SPEED_LIMIT = 0.9375f;

    [Header("Jumping")]
    public bool AllowJumpingWhenSliding = false;
    public bool canJump = true;
    public float JumpUpSpeed = 10f;
    public float JumpScalableForwardSpeed = 10f;
    public float JumpPreGroundingGraceTime = 0f;
    public float JumpPostGroundingGraceTime = 0f;

    [Header("Movement Blocking Detection")]
    [SerializeField] private float blockedThreshold = 0.1f;
    [SerializeField] private float minInputThreshold = 0.1f;
    private Vector3 lastFramePosition;
    private bool hasValidLastPosition = false;

    [Header("Misc")]
    public List<Collider> IgnoredColliders = new List<Collider>();
    public BonusOrientationMethod BonusOrientationMethod = BonusOrientationMethod.None;
    public float BonusOrientationSharpness = 10f;
    private Vector3 SecretTrueGravity;

    [SerializeField]
    private float GravityStrengthMod = 1f;

    [Space]
    public Transform MeshRoot;
    public Transform CameraFollowPoint;
    public float CrouchedCapsuleHeight = 1f;
    public float CrouchSpeedMultiplier = 0.35f;
    public float landSoundThreshold = 4f;

    public float hardLandSoundThreshhold = 12.5f;
    /// <summary>
    /// The setter stores unscaled gravity and the getter scales it on each read. -32 with 0.9 reads
    /// as -28.8. Code that reads gravity to write it back uses UnscaledGravity.
    /// </summary>
    public Vector3 Gravity
    {
        get
        {
            return SecretTrueGravity * GravityStrengthMod;
        }
        set
        {
            SecretTrueGravity = value;
        }
    }

    public Vector3 DefaultGravity => normalGravity;
    public Vector3 UnscaledGravity => SecretTrueGravity;

    private Collider[] _probedColliders = new Collider[8];
    private RaycastHit[] _probedHits = new RaycastHit[8];
    private Vector3 _moveInputVector;
    private Vector3 _lookInputVector;
    private bool _jumpRequested = false;
    private bool _jumpConsumed = false;
    private bool _jumpedThisFrame = false;
    private float _timeSinceJumpRequested = Mathf.Infinity;
    private float _timeSinceLastAbleToJump = 0f;
    private bool _shouldBeCrouching = false;
    private bool _isCrouching = false;

    private Vector3 _internalVelocityAdd = Vector3.zero;
    private Vector3 lastInnerNormal = Vector3.zero;
    private Vector3 lastOuterNormal = Vector3.zero;

    private Vector3 buoyancyVelocity = Vector3.up;

    public bool isCrouching
    {
        get { return _isCrouching; }
    }

    [Header("Functional Options")]
    [SerializeField] private bool canRun = true;
    [SerializeField] private float swimSpeed = 2.5f;
    [SerializeField] private float maxUpSpeed = 5f;

    // The below params are inspired by My Winter Car

    [Header("Swimming Parameters")]

    /// <summary>
    /// The high that the water needs to be at or above in order for the player to enter swim mode.
    /// </summary>
    [SerializeField] private float waterBelowReq = 1.5f;
    /// <summary>
    /// A controller for flotation in water.
    /// </summary>
    [SerializeField] private float buoyancy = 1f;
    /// <summary>
    /// An additional factor to control the power that the buoyancy has at different heights.
    /// </summary>
    [SerializeField] private float buoyancyExponent = 1f;
    [SerializeField] private float targetHeightAboveWater = 0.25f;
    /// <summary>
    /// A control of how well the player will be able to jump out of the water.
    /// </summary>
    [SerializeField] private float waterJumpMultiplier = 1.5f;
    /// <summary>
    /// The amount of time between being able to jump out of the water and jump out of the water again.
    /// </summary>
    [SerializeField] private float jumpInWaterTime = 1f;
    /// <summary>
    /// The amount of depth that the player can be at and still jump.
    /// </summary>
    [SerializeField] private float jumpableWaterDepth = 1f;
    /// <summary>
    /// How long the player has to be in the water for before it will let them jump out of it.
    /// </summary>
    [SerializeField] private float timeBeforeWaterJump = 0.025f;
    /// <summary>
    /// The density of the water fog and ability for you to not see.
    /// </summary>
    [SerializeField] private float waterFogDensity = 0.1f;
    /// <summary>
    /// The color of the water fog.
    /// </summary>
    [SerializeField] private Color waterFogColor = Color.cyan;
    /// <summary>
    /// All that is above controls physical swimming, this controls the hover in water fun elements.
    /// </summary>
    [Tooltip("If the player is closer to the surface than this then it stop swimming when it looks up")]
    [SerializeField] private float viewmodelSwimDepth = 1.3f;
    /// <summary>
    /// Extra force applied when the player first enters the water in a swim-able state.
    /// </summary>
    [SerializeField] private float EnterWaterSpeed = 1f;
    /// <summary>
    /// The speed at which the extra water speed decays.
    /// </summary>
    [SerializeField] private float EnterWaterDecayRate = 0.75f;
    /// <summary>
    /// Above this velocity just the regular swimming speed will be applied, below it the extra will also be applied.
    /// </summary>
    [SerializeField] private float MaxVelForExtraSpeed = 1f;

    [Header("Controls")]
    [SerializeField] private float mouseSensitivity = 100f;
    private float optionsMouseSensitivity;

    /// <summary>
    /// Whether the player is currently swimming.
    /// </summary>
    public bool isSwimming = false;
    private bool canWaterJump = false;
    private float overrideVelocity = 1f;
    private bool useOverrideVelocity = false;
    private float currentWaterHeight = 0;
    [SerializeField] private bool canSwim;
    private float lastJumpInWater = 0f;
    public bool forceCrouch = false;
    public bool isMoving; 

    private bool hasJumpedFromWater;
    private Vector3 lastFrameVelocity;
    [HideInInspector]
    public Vector3 beforelastFrameVelocity;
    private bool isLerpingMovementSpeed;
    Coroutine LerpingMovementSpeedRoutine;

    private bool resetVelocity = false;
    public bool ShouldRun
    {
        get
        {
            return false;
        }
    }



    private Vector3 PlanarDirection = Vector3.forward;
    private bool canMoveCamera = true;
    private Vector3 normalGravity;
    private Vector3 _velocityOverride = Vector3.zero;
    private Vector3 currentVelocityLocal;
    private bool addExtraSpeed = false;
    private bool canCrouch = true;

    private Vector3 localCamPos;
    private Vector3 crouchedLocalCamPos;

    private static float mouseLookAxisUp = 0f;
    private static float mouseLookAxisRight = 0f;
    /// <summary>
    /// How fast the camera moves, in local units, toward its crouched or standing position.
    /// </summary>
    const float crouchCamMoveSpeed = 2.8f;

    private int frameTest = 0;
    private float _targetVerticalAngle;

    /// <summary>
    /// A timer for the amount of time that the player has been in the water.
    /// </summary>
    private float inWaterTimer = 0f;


    private float rotY;
    private float rotX;

    private Camera mainCamera;

    public FootStepsController footstepsController;
    [HideInInspector]
    public float defaultMoveSpeed;
    private float cachedStableMoveSpeedSharpness;
    private float cachedJumpUpSpeed;

    [HideInInspector]
    public GrabbablePhysObject heldObject;
    private float localStrafeInput;
    private float localForwardInput;
    private bool disableJump;
    private bool disableCrouch;
    private Quaternion horizontalRotation;
    private Transform portalCameraTransform;

    public bool showDebugVelocity;
    private bool debugVelocity;
    private int debugVelocityCount;
    private string debugVelocityString;

    private float _lastForwardPressTime;
    private float _lastBackPressTime;
    private float _lastRightPressTime;
    private float _lastLeftPressTime;
    private bool _prevMoveForward;
    private bool _prevMoveBack;
    private bool _prevMoveRight;
    private bool _prevMoveLeft;
    private Quaternion _tmpTransientRot;

    private float CurrentSpeed
    {
        get
        {
            // Speed zones, pushing and the movespeed triggers change MaxStableMoveSpeed; the walk scales with it.
            return PlayerSpeed.currentSpeed * (MaxStableMoveSpeed / defaultMoveSpeed);
        }
    }

    public bool IsBlocked { get { return isBlocked; } }

    public static float GetMouseLookAxisUp
    {
        get
        {
            return mouseLookAxisUp;
        }
    }

    public static float GetMouseLookAxisRight
    {
        get
        {
            return mouseLookAxisUp;
        }
    }

    public Camera GetCamera
    {
        get
        {
            return mainCamera;
        }
    }

    /// <summary>
    /// The Player Controller Instance
    /// </summary>
    private static PlayerController _instance;
    public static PlayerController Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool GetCanCrouch => canCrouch;

    private void OnEnable()
    {
        SceneManager.sceneLoaded += GravityAdjustmentPerScene;
    }

    /// <summary>
    /// Scenes not listed keep the previous modifier.
    /// </summary>
    private void GravityAdjustmentPerScene(Scene scene, LoadSceneMode loadMode)
    {
        switch (scene.name)
        {
            case "Quarry_Gameplay":
                GravityStrengthMod = 0.9f;
                break;
            case "FirstForest_Gameplay":
            case "LowerMines_Gameplay":
            case "MaggotMines_Gameplay":
            case "Planetarium_Gameplay":
            case "UpperMines_Gameplay":
            case "Ancient Forest_Gameplay":
            case "Ancient Temple_Gameplay":
            case "Hiro_Gameplay":
            case "Inverted Church_Gameplay":
            case "Village Nature_Gameplay":
            case "Uboat_Gameplay":
            case "Reversed Uboat_Gameplay":
            case "Beach_Gameplay":
            case "Throne room_Gameplay":
            case "Halo_Gameplay":
            case "Meadow_Gameplay":
            case "PigChurchExterior_Gameplay":
            case "PigChurchUnderground_Gameplay":
            case "Moria Bridge_Gameplay":
                GravityStrengthMod = 1f;
                break;
            case "Recursive space_Gameplay":
                // The lower gravity takes effect 2 s after load. Until then the previous modifier
                // applies.
                this.Invoke(nameof(SetRecursiveGravity), 2f);
                break;
        }
    }

    private void SetRecursiveGravity()
    {
        GravityStrengthMod = 0.6f;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= GravityAdjustmentPerScene;
    }

    /// <summary>
    /// Only one instance is kept and it persists across loads. A duplicate re-initializes the kept
    /// one and destroys itself.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning("MORE THAN ONE PlayerController IN THE SCENE");
            _instance.InitializedPlayer();
            Destroy(gameObject);
        }
        else if (_instance != this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        if (_instance == this)
        {
            InitializedPlayer();
        }

    }
    /// <summary>
    /// This resets raw gravity to -32 each time it is called.
    /// </summary>
    public void InitializedPlayer()
    {
        Gravity = new Vector3(0, -32f, 0);
        StartCoroutine(Init());
    }


    /// <summary>
    /// Waits for PlayerData to exist before registering the transform.
    /// </summary>
    private IEnumerator Init()
    {
        yield return new WaitUntil(() => PlayerData.instace != null);

        PlayerData.instace.playerTransform = transform;

    }

    IEnumerator Start()
    {
        // These values are cached for ResetToNormalMovespeed.
        cachedJumpUpSpeed = JumpUpSpeed;

        defaultMoveSpeed = MaxStableMoveSpeed;
        cachedStableMoveSpeedSharpness = StableMovementSharpness;

        UpdateMouseSensitivity();
        // A sensitivity forced by holds and effects scales the look against the options value it replaces.
        MainCameraMover.instance.AddSensitivityModifier(() => optionsMouseSensitivity > 0f ? mouseSensitivity / optionsMouseSensitivity : 1f);

        // Assign the controller to the motor
        Motor.CharacterController = this;
        normalGravity = SecretTrueGravity;


        mainCamera = GetComponentInChildren<Camera>();

        localCamPos = mainCamera.transform.localPosition;

        // The crouched camera sits at half the standing height with x and z zeroed. Example: 1.6
        // becomes 0.8.
        crouchedLocalCamPos = new Vector3(0, this.localCamPos.y * 0.5f, 0);


        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;


        yield return null;

        mainCamera.transform.parent = null;



        PlayerData.instace.defaultOrientationMethod = this.BonusOrientationMethod;

    }
    public void SetCanCrouch(bool newCanCrouch)
    {
        canCrouch = newCanCrouch;
    }

    public void UpdateMouseSensitivity()
    {
        mouseSensitivity = optionsMouseSensitivity = OptionsData.LoadData().mouseSens;
    }

    public void ForceMouseSensitivity(float sens)
    {
        mouseSensitivity = sens;
    }

    bool rotateVel = false;
    Vector3 newForward;
    Vector3 oldForward;
    /// <summary>
    /// The old forward is stored before the camera changes, so RotateVelocity can measure the turn
    /// on the next UpdateVelocity.
    /// </summary>
    public void SetCameraForward(Vector3 forward, bool rotateVelocity = true, Transform portalCamera = null, bool useNew = false)
    {
        oldForward = mainCamera.transform.forward;
        if (!useNew)
        {
            mainCamera.transform.forward = forward;
        }
        else
        {
            MainCameraMover.instance.SetCameraForward(forward);
        }


        portalCameraTransform = portalCamera;

        PlanarDirection = forward;
        MainCameraMover.instance.setPlanarDirection = forward;


        newForward = forward;


        rotateVel = rotateVelocity;

        if (showDebugVelocity)
        {
            debugVelocity = true;
        }
    }



    public void CameraUpdate()
    {
        if (Motor.AttachedRigidbody != null && !PlayerData.instace.cameraDecoupled && PlayerData.instace.rotateCameraWithPhysics)
        {
            MainCameraMover.instance.UpdatePlanarDirection(Motor);
        }


        MainCameraMover.instance.HandleMouseLook();

        MoveLocalCamPos();
    }


    private void MoveLocalCamPos()
    {


        if (PlayerData.instace.cameraDecoupled)
            return;

        var tempTarget = (_isCrouching ? this.crouchedLocalCamPos : this.localCamPos);

        // The camera moves 2.8 * deltaTime of the remaining distance and stops within 0.02.
        if (Vector3.Distance(tempTarget, MainCameraMover.instance.wantedNormalLocalPos) > 0.02f)
        {
            var tmpStartPos = MainCameraMover.instance.wantedNormalLocalPos;
            MainCameraMover.instance.wantedNormalLocalPos = Vector3.Lerp(tmpStartPos, tempTarget, PlayerController.crouchCamMoveSpeed * Time.deltaTime);
        }
    }


    public void TeleportToPointInstant(Vector3 pos)
    {
        Motor.SetPosition(pos);
        MainCameraMover.instance.UpdatePosition();

        // Teleporting suppresses land sounds until the player is grounded again.
        footstepsController.DisableLandSoundsUntilGrounded();
    }

    public void TeleportToPointInstant(Vector3 pos, Vector3 forward)
    {
        TeleportToPointInstant(pos);
        MainCameraMover.instance.SetCameraForward(forward);
    }

    public void ForceSwimmingOff()
    {
        isSwimming = false;
    }


    private float GetCrouchMultiplier()
    {
        return _isCrouching ? CrouchSpeedMultiplier : 1f;
    }

    /// <summary>
    /// Called to allow the player to move the camera
    /// </summary>
    public void EnableCameraMovement()
    {
        PlayerData.instace.canRotateCamera = true;
    }
    /// <summary>
    /// Called to prevent the player from moving the camera around
    /// </summary>
    public void DisableCameraMovement()
    {
        PlayerData.instace.canRotateCamera = false;
    }

    public void EnableAttachedRidgidBody(PhysicsMover mover)
    {
        Debug.Log("Player is attached to " + mover.gameObject.name);

        Motor.AttachedRigidbodyOverride = mover.Rigidbody;
    }

    public void DisableAttatchedRidgidBody()
    {
        Debug.Log("Player is no longer Attached");
        Motor.AttachedRigidbodyOverride = null;

    }
    /// <summary>
    /// Controls where the player moves based on the water
    /// </summary>
    public void UpdateWaterHeight(float waterHeight)
    {
        // Water height is clamped to 0..2, so buoyancy never scales past a height of 2. With
        // waterBelowReq 1.5, swimming starts in the top quarter of that range.
        currentWaterHeight = Mathf.Max(0, waterHeight);

        currentWaterHeight = Mathf.Min(currentWaterHeight, 2f);

        WaterLogic();
    }

    public void UpdateWaterTimer()
    {
        if (isSwimming)
            inWaterTimer += Time.deltaTime;
    }

    public void EnterWater()
    {
        addExtraSpeed = true;
        if (currentVelocityLocal.magnitude < MaxVelForExtraSpeed) StartCoroutine(ExtraWaterSpeed());
    }

    public void WaterLogic()
    {
        // Buoyancy grows with depth as buoyancy * height^exponent. Example: height 1.5 with
        // exponent 2 gives 2.25. It is added later multiplied by deltaTime, so it acts as an
        // acceleration.
        buoyancyVelocity = Motor.CharacterUp * (buoyancy * Mathf.Pow(currentWaterHeight, buoyancyExponent));


        // This is skipped on the update of a jump and for jumpInWaterTime after a water jump, so
        // the jump's upward speed is not clamped.
        if (!_jumpedThisFrame && (Time.time > lastJumpInWater + jumpInWaterTime))
        {
            // The smallest of current vertical speed, buoyancy*height + gravity, and maxUpSpeed.
            // Example: buoyancy 1, height 2 and gravity -32 give 2 - 32 = -30.
            overrideVelocity = Mathf.Min(new float[]{currentVelocityLocal.y, 
            buoyancy * currentWaterHeight + Gravity.y, maxUpSpeed});
            useOverrideVelocity = true;
        }

        buoyancyVelocity.y = Mathf.Max(buoyancyVelocity.y, 0);


        if (currentWaterHeight >= waterBelowReq)
        {
            isSwimming = true;
            canRun = false;
        }
        else
        {
            isSwimming = false;
            inWaterTimer = 0;
            canRun = true;
        }
    }

    IEnumerator ExtraWaterSpeed()
    {
        float waterSpeed = EnterWaterSpeed;

        while(waterSpeed > 1)
        {
            buoyancyVelocity.y -= waterSpeed * Time.deltaTime;
            waterSpeed -= EnterWaterDecayRate * Time.deltaTime;
            yield return null;
        }
    }
    /// <summary>
    /// All three must hold: in the water long enough, past the cooldown since the last water jump,
    /// and shallower than jumpableWaterDepth.
    /// </summary>
    bool WaterJumpCheck()
    {
        if (inWaterTimer >= timeBeforeWaterJump
            && Time.time > lastJumpInWater + jumpInWaterTime
            && currentWaterHeight < jumpableWaterDepth)
        {
            return true; 
        }
        return false;
    }

    /// <summary>
    /// Called to let a player jump out of the water.
    /// </summary>
    /// <param name="currentVelocity">A passby to the Velocity Update loop.</param> 
    public void WaterJump(ref Vector3 currentVelocity)
    {
        if (!WaterJumpCheck())
            return;

        // The water jump also replaces the up component. Example: 10 * 1.5 gives 15 upward.
        currentVelocity += (Motor.CharacterUp * JumpUpSpeed * waterJumpMultiplier) - Vector3.Project(currentVelocity, Motor.CharacterUp);

        currentVelocity += _moveInputVector * JumpScalableForwardSpeed;

        Motor.ForceUnground();


        lastJumpInWater = Time.time;

        // Subtracting rather than zeroing keeps any in-water time beyond the requirement.
        inWaterTimer -= timeBeforeWaterJump;

        _jumpRequested = false;
        _jumpConsumed = true;
        _jumpedThisFrame = true;
        hasJumpedFromWater = true;
    }

    public void ForceUnground(float time = 0.1f)
    {
        Motor.ForceUnground(time);
    }

    public void ResetGravity()
    {
        Gravity = normalGravity;
    }

    /// <summary>
    /// Rotate the player's current velocity based on the difference between wall rotations
    /// </summary>
    /// <param name="currentVelocity">The velocity to be modified</param>
    private void RotateVelocity(ref Vector3 currentVelocity)
    {
        // Skip rotation if velocity is too small
        if (currentVelocity.magnitude < 0.05f)
        {
            Debug.Log("Velocity too small to rotate.");
            rotateVel = false;
            return;
        }

        // Make sure we have a reference to the portal camera
        if (portalCameraTransform == null)
        {
            Debug.LogWarning("No portal camera transform provided for velocity rotation.");
            rotateVel = false;
            return;
        }

        // Store the old speed
        float originalSpeed = currentVelocity.magnitude;

        // Calculate rotation from before to after the portal
        Quaternion invRotation = Quaternion.Inverse(Quaternion.LookRotation(oldForward));
        Quaternion newRotation = Quaternion.LookRotation(newForward);

        // Transform the velocity
        Vector3 localVelocity = invRotation * currentVelocity;
        Vector3 transformedVelocity = newRotation * localVelocity;

        // Preserve speed magnitude
        currentVelocity = transformedVelocity.normalized * originalSpeed;

        Debug.Log($"Velocity rotated: {oldForward} -> {newForward}, Speed preserved: {originalSpeed:F2}");

        // Reset rotation flag
        rotateVel = false;
        portalCameraTransform = null;



    }
    /// <summary>
    /// The velocity is taken into camera-local space, then back out in rotateTransform's space.
    /// </summary>
    public Vector3 ExternalRotateVelocity(Vector3 velocity, Transform rotateTransform)
    {
        Vector3 localVelocity = mainCamera.transform.InverseTransformDirection(velocity);
        return rotateTransform.TransformDirection(localVelocity);
    }

    /// <summary>
    /// This is called every frame by ExamplePlayer in order to tell the character what its inputs are
    /// </summary>
    public void SetInputs(ref BridezoPlayerCharacterInputs inputs)
    {
        // When movement or input is blocked, the previous move input stays in effect.
        if (!PlayerData.instace.canMove || PlayerData.instace.isPaused)
            return;

        Vector2 movementVector;

        bool isUsingController = InputManager.Instance.Input.Player.Move.activeControl?.device is UnityEngine.InputSystem.Gamepad;

        // handle null-cancel for keyboard inputs
        if (enableNullCancelMovement && !isUsingController)
        {

            // Axes past 0.1 count as a pressed key.
            bool moveForward = inputs.moveVector.y > 0.1f;
            bool moveBack = inputs.moveVector.y < -0.1f;
            bool moveRight = inputs.moveVector.x > 0.1f;
            bool moveLeft = inputs.moveVector.x < -0.1f;

            // detect new key presses
            if (moveForward && !_prevMoveForward) _lastForwardPressTime = Time.time;
            if (moveBack && !_prevMoveBack) _lastBackPressTime = Time.time;
            if (moveRight && !_prevMoveRight) _lastRightPressTime = Time.time;
            if (moveLeft && !_prevMoveLeft) _lastLeftPressTime = Time.time;

            // store the current state for the next frame
            _prevMoveForward = moveForward;
            _prevMoveBack = moveBack;
            _prevMoveRight = moveRight;
            _prevMoveLeft = moveLeft;

            movementVector = CalculateNullCancelMovement(moveForward, moveBack, moveRight, moveLeft);
        }
        else
        {
            movementVector = inputs.moveVector;
        }

        localForwardInput = movementVector.y;
        localStrafeInput = movementVector.x;

        // Diagonals are clamped. (1,0,1) has length 1.414 and becomes 0.707 on each axis.
        Vector3 normalizedMovementVector = Vector3.ClampMagnitude(
                                                new Vector3(localStrafeInput, 0f, localForwardInput),
                                                1f);

        Vector3 cameraMoveDir = Vector3.ProjectOnPlane(inputs.CameraRotation * Vector3.forward,
                                                      Motor.CharacterUp).normalized;

        // Fallback if looking straight up/down
        if (cameraMoveDir.sqrMagnitude == 0f)
        {
            cameraMoveDir = Vector3.ProjectOnPlane(inputs.CameraRotation * Vector3.up,
                                                  Motor.CharacterUp).normalized;
        }

        Quaternion cameraPlanarRotation = Quaternion.LookRotation(cameraMoveDir, Motor.CharacterUp);

        // Final world‑space input
        _moveInputVector = cameraPlanarRotation * normalizedMovementVector;


        isMoving = (_moveInputVector != Vector3.zero); //used for sliding sounds

        PlayerData.instace.isMoving = (isMoving);

        // Look/aim — only use horizontal plane so we don't get the "up" direction bug
        _lookInputVector = cameraMoveDir;

        // Jumping
        if (inputs.JumpDown && canJump)
        {
            _timeSinceJumpRequested = 0f;
            _jumpRequested = true;


        }

        // Crouching
        if (canCrouch && !isSwimming)
        {
            if (inputs.CrouchDown || PlayerData.instace.forceCrouch)
            {

                _shouldBeCrouching = true;

                if (!_isCrouching)
                {
                    _isCrouching = true;
                    // The capsule shrinks at once. Standing height returns only in
                    // AfterCharacterUpdate after an overlap test.
                    Motor.SetCapsuleDimensions(0.3f, CrouchedCapsuleHeight, CrouchedCapsuleHeight * 0.5f);
                }

            }
            else if (inputs.CrouchUp || (_isCrouching && !inputs.CrouchKey) && !PlayerData.instace.forceCrouch)
            {
                UnCrouch();
            }
        }
        else if (_isCrouching)
        {
            UnCrouch(); // stops crouch if canCrouch gets set to false while player is crouching :)

        }

        // Inside the zone, the check repeats every 5 s, so leaving can take up to 5 s to restore
        // speed. A missing collider restores it at once.
        if (isInSpeedChangeZone && Time.time > lastCheckedSpeedZoneTime)
        {
            if (lastEnteredChangeMovespeedZoneCollider != null)
            {
                if(lastEnteredChangeMovespeedZoneCollider.bounds.Contains(base.transform.position))
                {
                    lastCheckedSpeedZoneTime = Time.time + 5;
                }
                else
                {
                    ResetToNormalMovespeed();
                }
            }
            else
            {
                ResetToNormalMovespeed();
            }
        }
    }

    /// <summary>
    /// Calculates movement using null-cancel logic. When opposing keys are pressed at the same time,
    /// the most recent key press takes precedence.
    /// </summary>
    /// <param name="moveForward">Whether forward movement key is pressed</param>
    /// <param name="moveBack">Whether backward movement key is pressed</param>
    /// <param name="moveRight">Whether rightward movement key is pressed</param>
    /// <param name="moveLeft">Whether leftward movement key is pressed</param>
    /// <returns>Vector2 containing the calculated movement direction (x = strafe, y = forward)</returns>
    private Vector2 CalculateNullCancelMovement(bool moveForward, bool moveBack, bool moveRight, bool moveLeft)
    {
        // calculate vertical movement (forward/backward) with null-cancel
        float localForwardInput = 0f;

        // A tie in press times goes to back, because the comparison is strict.
        if (moveForward & moveBack)
        {
            // both forward and backward are pressed, check which was pressed most recently
            if (_lastForwardPressTime > _lastBackPressTime)
            {
                localForwardInput = 1f; // forward takes precedence
            }
            else
            {
                localForwardInput = -1f; // backward takes precedence
            }
        }
        else
        {
            // normal movement, only one direction (or none) is pressed
            localForwardInput = (System.Convert.ToInt32(moveForward) - System.Convert.ToInt32(moveBack));
        }

        // calculate horizontal movement (left/right) with null-cancel
        float localStrafeInput = 0f;

        if (moveRight & moveLeft)
        {
            // both right and left are pressed, check which was pressed most recently
            if (_lastRightPressTime > _lastLeftPressTime)
            {
                localStrafeInput = 1f; // right takes precedence
            }
            else
            {
                localStrafeInput = -1f; // left takes precedence
            }
        }
        else
        {
            // normal movement, only one direction (or none) is pressed
            localStrafeInput = (System.Convert.ToInt32(moveRight) - System.Convert.ToInt32(moveLeft));
        }

        return new Vector2(localStrafeInput, localForwardInput);
    }

    public void ForceCrouch()
    {
        _shouldBeCrouching = true;
        if (!_isCrouching)
        {
            _isCrouching = true;
            Motor.SetCapsuleDimensions(0.3f, CrouchedCapsuleHeight, CrouchedCapsuleHeight * 0.5f);
        }
    }

    /// <summary>
    /// This only requests standing. AfterCharacterUpdate stands the player up when there is room.
    /// </summary>
    private void UnCrouch()
    {
        forceCrouch = false;
        _shouldBeCrouching = false;
    }

    /// <summary>
    /// This is called before the motor does anything
    /// </summary>
    public void BeforeCharacterUpdate(float deltaTime)
    {
    }

    /// <summary>
    /// This is where you tell your character what its rotation should be right now. 
    /// This is the ONLY place where you should set the character's rotation
    /// </summary>
    public void UpdateRotation(ref Quaternion currentRotation, float deltaTime)
    {
        if (!PlayerData.instace.canRotate)
            return;

        // Yaw follows the planar look direction directly, with no smoothing.
        if (_lookInputVector.sqrMagnitude > 0f && OrientationSharpness > 0f)
        {
            // Face the look direction
            Quaternion wantedRotation = Quaternion.LookRotation(_lookInputVector.normalized, Motor.CharacterUp);

            // Set the current rotation (which will be used by the KinematicCharacterMotor)
            currentRotation = wantedRotation;
        }

        Vector3 currentUp = (currentRotation * Vector3.up);
        if (BonusOrientationMethod == BonusOrientationMethod.TowardsGravity)
        {
            // Rotate from current up to invert gravity
            Vector3 smoothedGravityDir = Vector3.Slerp(currentUp, -Gravity.normalized, 1 - Mathf.Exp(-BonusOrientationSharpness * deltaTime));
            currentRotation = Quaternion.FromToRotation(currentUp, smoothedGravityDir) * currentRotation;
        }
        else if (BonusOrientationMethod == BonusOrientationMethod.TowardsGroundSlopeAndGravity)
        {
            if (Motor.GroundingStatus.IsStableOnGround)
            {
                Vector3 initialCharacterBottomHemiCenter = Motor.TransientPosition + (currentUp * Motor.Capsule.radius);

                Vector3 groundNormal = Motor.GroundingStatus.GroundNormal;
                // Zeroing x makes the tilt follow only the ground's y and z components.
                groundNormal.x = 0f;
                groundNormal = groundNormal.normalized;

                Vector3 smoothedGroundNormal = Vector3.Slerp(Motor.CharacterUp, groundNormal, 1 - Mathf.Exp(-BonusOrientationSharpness * deltaTime));
                currentRotation = Quaternion.FromToRotation(currentUp, smoothedGroundNormal) * currentRotation;

                // Move the position to create a rotation around the bottom hemi center instead of around the pivot
                Motor.SetTransientPosition(initialCharacterBottomHemiCenter + (currentRotation * Vector3.down * Motor.Capsule.radius));
            }
            else
            {

                Vector3 smoothedGravityDir = Vector3.Slerp(currentUp, -Gravity.normalized, 1 - Mathf.Exp(-BonusOrientationSharpness * deltaTime));
                currentRotation = Quaternion.FromToRotation(currentUp, smoothedGravityDir) * currentRotation;
            }
        }
        else
        {
            // The player is righted toward world up.
            Vector3 smoothedGravityDir = Vector3.Slerp(currentUp, Vector3.up, 1 - Mathf.Exp(-BonusOrientationSharpness * deltaTime));
            currentRotation = Quaternion.FromToRotation(currentUp, smoothedGravityDir) * currentRotation;
        }
    }

    /// <summary>
    /// This is where you tell your character what its velocity should be right now. 
    /// This is the ONLY place where you can set the character's velocity
    /// </summary>
    /// 

    private bool isInSpeedChangeZone;

    private Collider lastEnteredChangeMovespeedZoneCollider;

    private float lastCheckedSpeedZoneTime;
   
    public void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime)
    {
        // An override from SetVelocity replaces all other handling for exactly one update. Portal
        // rotation, gravity, jumping, the blocking check and lastFramePosition are all skipped on
        // this path.
        if (_overrideVelocity)
        {
            currentVelocity = _velocityOverride;
            _overrideVelocity = false;
            currentVelocityLocal = currentVelocity;
            beforelastFrameVelocity = lastFrameVelocity;
            lastFrameVelocity = currentVelocityLocal;

            PlayerData.instace.lastPlayerMovement = currentVelocity * deltaTime;
            return;
        }

        // The flag is cleared before the call, so the rotation is attempted only once even if
        // RotateVelocity returns early.
        if(rotateVel)
        {
            rotateVel = false;
            RotateVelocity(ref currentVelocity);
        }


        // Velocity is zeroed every update here, so in the air only one step of gravity remains. At
        // -32 and 0.02 s that is a steady -0.64 units/s, which never builds up.
        if (!PlayerData.instace.canMove)
        {
            currentVelocity = Vector3.zero;

            // apply gravity
            if (!Motor.GroundingStatus.FoundAnyGround)
            {
                currentVelocity += (Gravity * deltaTime);
            }
            currentVelocityLocal = currentVelocity;
            PlayerData.instace.lastPlayerMovement = currentVelocity * deltaTime;
            return;
        }

        if (Motor.GroundingStatus.IsStableOnGround)
        {

            if (hasJumpedFromWater)
            {
                hasJumpedFromWater = false;
            }

           

            float currentVelocityMagnitude = currentVelocity.magnitude;

            Vector3 effectiveGroundNormal = Motor.GroundingStatus.GroundNormal;

            // Reorient velocity on slope
            currentVelocity = Motor.GetDirectionTangentToSurface(currentVelocity, effectiveGroundNormal) * currentVelocityMagnitude;

            // Calculate target velocity
            Vector3 reorientedInput = (Motor.GetDirectionTangentToSurface(_moveInputVector, effectiveGroundNormal)).normalized * _moveInputVector.magnitude * CurrentSpeed;

            

            // While a jump is pending, ground velocity is left as is so the jump below starts from
            // the current momentum.
            if (!_jumpRequested)
            {
                // Smooth movement Velocity
                Vector3 target = reorientedInput * GetCrouchMultiplier() - currentVelocity;
                // Frame-rate independent smoothing. Example: sharpness 15 and 0.02 s give 1 -
                // e^-0.3 ≈ 0.26 of the gap closed per update.
                float smootherstep = Mathf.Clamp01(1 - Mathf.Exp(-StableMovementSharpness * deltaTime));
                // The correction is kept in the plane of the character so smoothing never adds
                // speed along up.
                Vector3 ded = Vector3.ProjectOnPlane(target, Motor.CharacterUp);
                currentVelocity += ded * smootherstep;
            }       
        }
        else if(isSwimming)
        {
            // The double cross product flattens input against up. It is renormalized and scaled by
            // the input magnitude.
            Vector3 inputRight = Vector3.Cross(_moveInputVector, Motor.CharacterUp);
            Vector3 reorientedInput = Vector3.Cross(Motor.CharacterUp, inputRight).normalized * _moveInputVector.magnitude * CurrentSpeed;


            float ogGravity = currentVelocity.y;


            currentVelocity = Vector3.Lerp(currentVelocity, reorientedInput * swimSpeed, 1 - Mathf.Exp(-StableMovementSharpness * deltaTime));




            // The vertical speed from before the lerp is restored, capped at maxUpSpeed, once more
            // than 1 s has passed since the last water jump. Inside that window the jump's upward
            // speed is left to the lerp instead.
            if (lastJumpInWater - Time.time < -1f)
            {
                currentVelocity.y = Mathf.Min(ogGravity, maxUpSpeed);
            }

            currentVelocity += Gravity * deltaTime;

            

            //override velocity set by the water logic
            if(useOverrideVelocity)
            {
                useOverrideVelocity = false;
                currentVelocity.y = overrideVelocity;
            }
        }
        else
        {
            Vector3 currentPlanarVelocity = Vector3.ProjectOnPlane(currentVelocity, Motor.CharacterUp);

            Vector3 wishdir1 = _moveInputVector.normalized;
            float wishspeed = _moveInputVector.magnitude * AirAccelerationSpeed; //Strength

            float gainCoefficient;
            // 1500 is the acceleration and 0.762 is the cap on speed along the wish direction.
            // Strafing works because turning wishdir away from the velocity keeps the dot product
            // under the cap.
            Vector3 velocityChange = AirAccelerate(currentPlanarVelocity, wishdir1, wishspeed, 1500f, 0.762f, deltaTime, out gainCoefficient);

            // Below MaxAirMoveSpeed the change is applied whole. At or above it, the part along
            // the current planar velocity is removed, so input can turn the player but not speed
            // them up.
            if (currentPlanarVelocity.magnitude < MaxAirMoveSpeed)
            {
                velocityChange = (currentPlanarVelocity + velocityChange) - currentPlanarVelocity;
            }
            else if (Vector3.Dot(currentPlanarVelocity, velocityChange) > 0f)
            {
                velocityChange = Vector3.ProjectOnPlane(velocityChange, currentPlanarVelocity.normalized);
            }

            // When touching ground that is not stable, such as a steep slope, the change is
            // flattened against the slope's uphill direction so air control cannot climb it.
            if (Motor.GroundingStatus.FoundAnyGround && Vector3.Dot(currentVelocity + velocityChange, velocityChange) > 0f)
            {
                Vector3 velocityProjectedOnGroundNormal = Vector3.Cross(Vector3.Cross(Motor.CharacterUp, Motor.GroundingStatus.GroundNormal), Motor.CharacterUp).normalized;
                velocityChange = Vector3.ProjectOnPlane(velocityChange, velocityProjectedOnGroundNormal);
            }

            currentVelocity += velocityChange;

            // Gravity
            currentVelocity += Gravity * deltaTime;

            // Drag
            currentVelocity *= (1f / (1f + (Drag * deltaTime)));

        }

        // Handle jumping
        _jumpedThisFrame = false;
        // This is cleared before jump handling, and AfterCharacterUpdate reads it to avoid
        // re-arming the jump on the same update.
        _timeSinceJumpRequested += deltaTime;
        if (_jumpRequested)
        {
            if (isSwimming == false)
            {
                // See if we actually are allowed to jump
                if (!_jumpConsumed)
                {
                    // Coyote time applies: a jump is allowed up to JumpPostGroundingGraceTime
                    // after last being able to jump.
                    if ((AllowJumpingWhenSliding ? Motor.GroundingStatus.FoundAnyGround : Motor.GroundingStatus.IsStableOnGround) || (_timeSinceLastAbleToJump <= JumpPostGroundingGraceTime))
                    {
                        // Calculate jump direction before ungrounding
                        Vector3 jumpDirection = Motor.CharacterUp;
                        // On ground that is not stable, the jump pushes along the ground normal,
                        // away from the slope.
                        if (Motor.GroundingStatus.FoundAnyGround && !Motor.GroundingStatus.IsStableOnGround)
                        {
                            jumpDirection = Motor.GroundingStatus.GroundNormal;
                        }



                        // Makes the character skip ground probing/snapping on its next update. 
                        // If this line weren't here, the character would remain snapped to the ground when trying to jump. Try commenting this line out and see.

                        if (footstepsController != null)
                            footstepsController.JumpSound();

                                // Add to the return velocity and reset jump state
                        Motor.ForceUnground(0.1f);

                        // The jump replaces the velocity component along up rather than adding to
                        // it. Falling at -3 and jumping with 10 leaves +10 upward when the
                        // direction is up.
                        currentVelocity += (jumpDirection * JumpUpSpeed) - Vector3.Project(currentVelocity, Motor.CharacterUp);
                        currentVelocity += _moveInputVector * JumpScalableForwardSpeed;
                        _jumpRequested = false;
                        _jumpConsumed = true;
                        _jumpedThisFrame = true;
                    }
                }
            }
            else
            {
                WaterJump(ref currentVelocity);
            }
        }

        // Swimming buoyancy is applied after jumping, so it also acts on a water jump's velocity.
        if (isSwimming)
        {
            //add buoyancy
            currentVelocity += buoyancyVelocity * deltaTime;

            // Touching any ground while swimming forces ungrounding and zeroes vertical speed, so
            // the motor does not snap the swimmer onto the bottom.
            if (Motor.GroundingStatus.FoundAnyGround)
            {
                Motor.ForceUnground();
                currentVelocity.y = 0;
            }
        }


        // Take into account additive velocity
        if (_internalVelocityAdd.sqrMagnitude > 0f)
        {
            currentVelocity += _internalVelocityAdd;
            _internalVelocityAdd = Vector3.zero;
        }

        // The reset comes after the additions, so it also discards velocity added this update.
        if (resetVelocity)
        {
            currentVelocity = Vector3.zero;
            resetVelocity = false;
        }

        // The velocity history shifts by one update.
        currentVelocityLocal = currentVelocity;
        beforelastFrameVelocity = lastFrameVelocity;
        lastFrameVelocity = currentVelocityLocal;

        // Logs 25 updates of velocity after a portal rotation.
        if (debugVelocity)
        {
            debugVelocityString += "\nFrame " + debugVelocityCount + " velocity: " + currentVelocity;
            debugVelocityCount += 1;
            if (debugVelocityCount >= 25)
            {
                Debug.Log(debugVelocityString);
                debugVelocityCount = 0;
                debugVelocity = false;
                debugVelocityString = "Frames after rotated velocity";
            }
        }

        PlayerData.instace.lastPlayerMovement = currentVelocity * deltaTime;

        // Check for movement blocking
        CheckMovementBlocking(deltaTime);

        // Update last frame position for next frame's comparison
        lastFramePosition = transform.position;
        hasValidLastPosition = true;
    }

    /// <summary>
    /// Returns the current player velocity.
    /// </summary>
    public Vector3 GetCurrentVelocity()
    {
        return this.currentVelocityLocal;
    }

    /// <summary>
    /// Air acceleration in the Quake style. The cap applies only to the speed already going along
    /// wishdir, while the step size uses the uncapped wishspeed. Example: wishspeed 15, airCap
    /// 0.762, dot 0.5 gives room 0.262. The step is 1500 * 15 * 0.02 = 450, clamped to 0.262, so
    /// 0.262 * wishdir is returned. With no input, wishdir is zero, the room is zero, and the
    /// result is zero.
    /// </summary>
    public static Vector3 AirAccelerate(Vector3 velocity, Vector3 wishdir, float wishspeed, float accel, float airCap, float deltaTime, out float gainCoefficient)
    {
        gainCoefficient = 0f;

        float cappedWishSpeed = wishspeed;

        if (cappedWishSpeed > airCap)
        {
            cappedWishSpeed = airCap;
        }


        float currentSpeed = Vector3.Dot(velocity, wishdir);

        float addSpeed = cappedWishSpeed - currentSpeed;

        if (addSpeed <= 0f)
        {
            return Vector3.zero;
        }


        float accelSpeed = accel * wishspeed * deltaTime;

        if (accelSpeed > addSpeed)
        {
            accelSpeed = addSpeed;
        }

        if (currentSpeed < airCap)
        {
            gainCoefficient = (cappedWishSpeed - Mathf.Abs(currentSpeed)) / cappedWishSpeed;
        }

        return accelSpeed * wishdir;
    }

    public void ResetVelocity()
    {
        resetVelocity = true;
    }

    /// <summary>
    /// This is called after the motor has finished its ground probing, but before PhysicsMover/Velocity/etc.... handling
    /// </summary>
    public void AfterCharacterUpdate(float deltaTime)
    {
        // Handle jump-related values
        {
            // Handle jumping pre-ground grace period

            if ((_jumpRequested && (_timeSinceJumpRequested > JumpPreGroundingGraceTime)))
            {
                _jumpRequested = false;
            }

            if (AllowJumpingWhenSliding ? Motor.GroundingStatus.FoundAnyGround : Motor.GroundingStatus.IsStableOnGround)
            {
                // If we're on a ground surface, reset jumping values
                if (!_jumpedThisFrame)
                {
                    _jumpConsumed = false;
                }
                _timeSinceLastAbleToJump = 0f;
            }
            else
            {
                // Keep track of time since we were last able to jump (for grace period)
                _timeSinceLastAbleToJump += deltaTime;
            }
        }

        // Handle uncrouching
        if (_isCrouching && !_shouldBeCrouching)
        {

            // Do an overlap test with the character's standing height to see if there are any obstructions
            Motor.SetCapsuleDimensions(0.3f, 2f, 1f);
            if (Motor.CharacterOverlap(
                    Motor.TransientPosition,
                    Motor.TransientRotation,
                    _probedColliders,
                    Motor.CollidableLayers,
                    QueryTriggerInteraction.Ignore) > 0)
            {
                // If obstructions, just stick to crouching dimensions
                Motor.SetCapsuleDimensions(0.3f, CrouchedCapsuleHeight, CrouchedCapsuleHeight * 0.5f);
            }
            else
            {
                // If no obstructions, uncrouch
                _isCrouching = false;
            }
        }
    }

    /// <summary>
    /// Land or leave ground checks
    /// </summary>
    public void PostGroundingUpdate(float deltaTime)
    {
        // Handle landing and leaving ground
        if (Motor.GroundingStatus.IsStableOnGround && !Motor.LastGroundingStatus.IsStableOnGround)
        {
            OnLanded();
        }
        else if (!Motor.GroundingStatus.IsStableOnGround && Motor.LastGroundingStatus.IsStableOnGround)
        {
            OnLeaveStableGround();
        }
    }

    public bool IsColliderValidForCollisions(Collider coll)
    {
        if (IgnoredColliders.Count == 0)
        {
            return true;
        }

        if (IgnoredColliders.Contains(coll))
        {
            return false;
        }

        return true;
    }

    public void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport)
    {
        // This fires on every ground hit, not only on landing.
        if (hitCollider != null)
        {
            OnGetGroundHit?.Invoke(hitCollider.gameObject);
        }
    }

    public void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport)
    {
    }

    public void AddVelocity(Vector3 velocity)
    {
        _internalVelocityAdd += velocity;
    }

    public void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport)
    {
        // SlideSurface hits are never stable, so the player slides on them.
        if (hitCollider.CompareTag("SlideSurface"))
        {
            hitStabilityReport.IsStable = false;
            return;

        }
    }

    protected void OnLanded()
    {
    }

    protected void OnLeaveStableGround()
    {
        OnLeaveGround?.Invoke();
    }

    public void OnDiscreteCollisionDetected(Collider hitCollider)
    {
    }

    /// <summary>
    /// Applied whole on the next UpdateVelocity, once.
    /// </summary>
    public void SetVelocity(Vector3 velocity)
    {
        this._velocityOverride = velocity;
        _overrideVelocity = true;
        currentVelocityLocal = velocity;
    }

    private bool _overrideVelocity = false;

    /// <summary>
    /// Multipliers apply only when not already in a zone, so entering again does not stack them.
    /// Example: 10 * 0.35 = 3.5 speed and 10 * 0.25 = 2.5 jump.
    /// </summary>
    public void ChangeMovespeed(float moveSpeedChange = 0.35f, float jumpHeightChange = 0.25f, float movementSharpnessChange = 1)
    {
        if (!isInSpeedChangeZone)
        {
            MaxStableMoveSpeed *= moveSpeedChange;
            JumpUpSpeed *= jumpHeightChange;
        }
    }

    /// <summary>
    /// This lerps toward an absolute speed, not a multiplier. 10 toward 0.35 at t 0.5 gives 5.175.
    /// </summary>
    public void ChangeMovespeedGradualy(float moveSpeedChange = 0.35f, float t = 0.5f)
    {
        if (!isInSpeedChangeZone)
        {
            
            MaxStableMoveSpeed = Mathf.Lerp(MaxStableMoveSpeed, moveSpeedChange, t);
        }
    }


    /// <summary>
    /// A running change is stopped so only one routine writes MaxStableMoveSpeed, and the new one
    /// starts from the current value.
    /// </summary>
    public void GraduallyChangeMovespeed(float moveSpeedChange, float duration)
    {
        if (isLerpingMovementSpeed && LerpingMovementSpeedRoutine != null)
        {
            StopCoroutine(LerpingMovementSpeedRoutine);
        }

        isLerpingMovementSpeed = true;
        LerpingMovementSpeedRoutine = StartCoroutine(GraduallyChangeMovespeedRoutine(moveSpeedChange, duration));
    }

     IEnumerator GraduallyChangeMovespeedRoutine(float moveSpeedChange, float duration)
    {
        float lerpTimer = 0;
        float startMoveSpeed = MaxStableMoveSpeed;
        
        while (lerpTimer < duration)
        {
            MaxStableMoveSpeed = Mathf.Lerp(startMoveSpeed, moveSpeedChange, lerpTimer / duration);
            lerpTimer += Time.deltaTime;
            yield return null;
        }

        isLerpingMovementSpeed = false;
    }



    /// <summary>
    /// The zone flag is set after the change, so the first entry applies the multipliers.
    /// </summary>
    public void ChangeMovespeed(Collider speedChangeZoneCollider, float moveSpeedChange = 0.35f, float jumpHeightChange = 0.25f, float movementSharpnessChange = 1)
    {
        this.ChangeMovespeed(moveSpeedChange, jumpHeightChange, moveSpeedChange);
        lastEnteredChangeMovespeedZoneCollider = speedChangeZoneCollider;
        lastCheckedSpeedZoneTime = Time.time + 5;
        isInSpeedChangeZone = true;
    }

    /// <summary>
    /// Checks if movement is being blocked and updates the isBlocked property
    /// </summary>
    /// <param name="deltaTime">Delta time for this frame</param>
    private void CheckMovementBlocking(float deltaTime)
    {
        if (!hasValidLastPosition)
        {
            return;
        }

        // Don't check blocking if not on stable ground or swimming
        if (isSwimming || !Motor.GroundingStatus.IsStableOnGround)
        {
            isBlocked = false;
            return;
        }

        // Only check blocking if we have significant movement input
        if (_moveInputVector.magnitude < minInputThreshold)
        {
            isBlocked = false;
            return;
        }

        Vector3 currentPosition = transform.position;
        Vector3 movementDelta = currentPosition - lastFramePosition;
        float actualMovementDistance = movementDelta.magnitude;

        // Calculate expected movement based on desired speed and current input
        float currentMoveSpeed = _moveInputVector.magnitude * CurrentSpeed * GetCrouchMultiplier();
        float expectedMovementDistance = currentMoveSpeed * deltaTime;

        // If we have significant input but barely moved, consider it blocked
        if (actualMovementDistance < (expectedMovementDistance * 0.2f))
        {
            isBlocked = true;
        }
        else
        {
            isBlocked = false;
        }
    }

    /// <summary>
    /// Resets the player to normal movement speeds, used when leaving a movement speed change zone
    /// </summary>
    public void ResetToNormalMovespeed()
    {
        isInSpeedChangeZone = false;
        MaxStableMoveSpeed = defaultMoveSpeed;
        JumpUpSpeed = cachedJumpUpSpeed;
    }
}
