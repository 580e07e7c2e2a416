using System;
using System.Collections.Generic;
using UnityEngine;
using KinematicCharacterController;
using UnityEngine.UI;
/// <summary>
/// Single camera driver that follows its parent transform. Yaw lives in PlanarDirection and pitch
/// in _targetVerticalAngle. The rotation is rebuilt from these two every look update.
/// </summary>
public class MainCameraMover : MonoBehaviour
{
    public static MainCameraMover instance
    {
        get
        {
            return _instance;
        }
    }

    public static bool InvertY
    {
        get
        {
            return GameSettings.InvertY;
        }
    }
    /// <summary>
    /// Pitch limit in degrees either side of the horizon. It is 89.9 unless SetNewClamp has set a
    /// custom value.
    /// </summary>
    float GetClamp
    {
        get
        {
            if (!hasCustomClamp)
                return defaultClamp;
            return customClamp;
        }
    }

    /// <summary>
    /// Product of every modifier, evaluated on each read. With no modifiers the factor is 1.
    /// Modifiers returning 0.5 and 2 cancel out, and one returning 0 freezes look.
    /// </summary>
    private float OperationalMouseSensitivity
    {
        get
        {
            float mod = 1;
            if (HasSensitivityModifiers)
            {
                sensitivityModifiers.ForEach(function =>
                {
                    mod *= function();
                });
            }
            return mouseSensitivity * mod;
        }
    }
    private static MainCameraMover _instance;
    private float defaultClamp = 89.9f;
    private float customClamp = 89.9f;

    [HideInInspector]
    public Vector3 offset;
    public Vector3 localPos => wantedNormalLocalPos + offset;
    [HideInInspector]
    public Vector3 wantedNormalLocalPos;
    float mouseMultiplier = 0.125f;
    float gamepadMultiplier = 1f;
    public static float mouseSensitivity
    {
        get
        {
            return GameSettings.MouseSensitivity;
        }
    }
    [ReadOnly]
    public float handMenuSensitivity = 1f;
    public float operationalMouseSensDebug;
    bool hasCustomClamp = false;

    Vector3 PlanarDirection; //a vector pointing forward relative to the player, used for rotation clamping to player upvector
    public Vector3 setPlanarDirection
    {
        set
        {
            PlanarDirection = value;
        }
    }
    public float _targetVerticalAngle;
    public float _targetHorizontalAngle;
    Quaternion horizontalRotation;
    [HideInInspector]
    public Quaternion cameraShakeOffset;
    [HideInInspector]
    public Transform camParent;
    [Header("Mesmerize")]
    [HideInInspector]
    public float rampUpSpeed;
    [HideInInspector]
    public Transform mesmerizeTarget;
    public bool enteredTrigger = false;
    public bool isAFK;

    public Camera maskCam;
    public List<Func<float>> sensitivityModifiers;
    public List<Func<float>> heightModifiers;

    /// <summary>
    /// Multiplies Sensitivity with a value from one or more functions. 
    /// </summary>
    /// <param name="function">Greater than on average increases sensitivity</param>
    #region SensitivityModifier
    public void AddSensitivityModifier(Func<float> function)
    {
        if (sensitivityModifiers == null)
        {
            sensitivityModifiers = new List<Func<float>>();
        }

        // Duplicates are allowed, so adding the same delegate twice applies its factor twice. The
        // list is created on first use.
        sensitivityModifiers.Add(function);
    }

    public void RemoveSensitivityModifier(Func<float> function)
    {
        if (!HasSensitivityModifiers)
        {
            return;
        }

        if (!sensitivityModifiers.Contains(function))
        {
            return;
        }

        // Delegates match by equality, so pass back the instance that was added. Only the first
        // matching entry is removed.
        sensitivityModifiers.Remove(function);
    }

    public void ClearSensitivityModifiers()
    {
        if (sensitivityModifiers == null || sensitivityModifiers.Count == 0)
        {
            return;
        }

        sensitivityModifiers.Clear();
    }

    public bool HasSensitivityModifier(Func<float> function)
    {
        if (!HasSensitivityModifiers)
        {
            return false;
        }
        return sensitivityModifiers.Contains(function);
    }
    private bool HasSensitivityModifiers
    {
        get
        {
            return sensitivityModifiers != null && sensitivityModifiers.Count > 0;
        }
    }
    #endregion

    [Header("Modifiers")]
    [Tooltip("Multiplies players height by a multiplier. Default is 0")]
    public float heightModifier = 0f;

    /// <summary>
    /// Multiplies Camera height with a value from one or more functions. 
    /// </summary>
    /// <param name="function">Greater than on average increases height</param>
    #region HeightModifier
    public void AddHeightModifier(Func<float> function)
    {
        if (heightModifiers == null)
        {
            heightModifiers = new List<Func<float>>();
        }

        // Height modifiers are summed, unlike sensitivity modifiers, which are multiplied.
        heightModifiers.Add(function);
    }

    /// <summary>
    /// Listener for ResolutionHandler.onNewTex; sends this camera's rendering into the new texture.
    /// </summary>
    void UpdateCameraTex(RenderTexture tex)
    {
        var cam = getCamera;
        if (cam == null) cam = GetComponent<Camera>();
        cam.targetTexture = tex;
    }

    Vector3 GetTotalHeightModification()
    {
        var totalMod = 0f;
        if (!HasHeightModifiers)
        {
            return Vector3.zero;
        }

        foreach (var function in heightModifiers)
        {
            totalMod += function();
        }
        // Result is in world space along the parent's up. For example, modifiers returning 0.2 and
        // -0.5 lower the camera by 0.3 units.
        return camParent.up * totalMod;
    }

    public void RemoveHeightModifier(Func<float> function)
    {
        if (!HasHeightModifiers)
        {
            return;
        }

        if (!heightModifiers.Contains(function))
        {
            return;
        }

        heightModifiers.Remove(function);
    }

    public bool HasHeightModifier(Func<float> function)
    {
        if (!HasHeightModifiers)
        {
            return false;
        }
        return heightModifiers.Contains(function);
    }

    public void ClearHeightModifiers()
    {
        if (heightModifiers == null || heightModifiers.Count == 0)
        {
            return;
        }

        heightModifiers.Clear();
    }
    private bool HasHeightModifiers
    {
        get
        {
            return heightModifiers != null && heightModifiers.Count > 0;
        }
    }
    #endregion
    private Quaternion targetRotation;

    private HeadBobingController headBobingController;

    void Awake()
    {
        handMenuSensitivity = 1f;
        // Destroy is deferred, so a duplicate still runs the rest of Awake, including the listener
        // subscription; OnDestroy removes it.
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning("MORE THAN ONE MainCameraMover IN THE SCENE");
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }

        // Requires a parent transform; the next line reads from it.
        camParent = transform.parent;
        PlanarDirection = camParent.forward;
        // Default eye height is 1.84 units along the parent's up.
        wantedNormalLocalPos = Vector3.up * 1.84f;
        cameraShakeOffset = Quaternion.identity;
        headBobingController = GetComponent<HeadBobingController>();

        // Subscribe to the event
        ResolutionHandler.onNewTex.AddListener(UpdateCameraTex);

        // Ensure the camera still points at the current texture.
        var cam = getCamera;
        if (cam == null)
        {
            cam = GetComponent<Camera>();
            if (cam == null) return;
        }
        cam.targetTexture = ResolutionHandler.CheckTexture(cam.targetTexture);
    }
    /// <summary>
    /// Cached on first access.
    /// </summary>
    public Camera getCamera
    {
        get
        {
            if (mainCamera == null)
                return mainCamera = GetComponent<Camera>();
            return mainCamera;
        }
    }

    private Camera mainCamera;

    /// <summary>
    /// Hands the camera to its rigidbody, starting from the player's current velocity so it carries
    /// on with the body's motion.
    /// </summary>
    public void EnablePhysics()
    {
        Rigidbody r = GetComponent<Rigidbody>();
        if (r == null) return;
        r.useGravity = true;
        r.constraints = RigidbodyConstraints.None;
        r.velocity = PlayerData.instace.playerController.GetCurrentVelocity();

    }

    /// <summary>
    /// Freezes the rigidbody so it no longer moves the camera.
    /// </summary>
    public void DisablePhysics()
    {
        Rigidbody r = GetComponent<Rigidbody>();
        if (r == null) return;
        r.useGravity = false;
        r.constraints = RigidbodyConstraints.FreezeAll;
    }



    Vector2 mouseLookInput;

    /// <summary>
    /// Runs only while every movement and rotation flag allows it, not paused and not decoupled.
    /// ForceHandleMouseLook covers the opposite case.
    /// </summary>
    public void HandleMouseLook()
    {
        // Modify the mouseLookInput calculation based on the selected input method
        if (!PlayerData.instace.canMove || PlayerData.instace.isPaused || !PlayerData.instace.canRotate ||
        !PlayerData.instace.canRotateCamera || PlayerData.instace.cameraDecoupled) return;
        Vector2 rawMouseLookInput = InputManager.Instance.Input.Player.Look.ReadValue<Vector2>();

        // Check if the control is of type Gamepad
        //Here Look corresponds to the action map called LookAction
        bool isGamepad = InputManager.Instance.Input.Player.Look.activeControl?.device is UnityEngine.InputSystem.Gamepad;

        // Mouse delta is already per frame, so only the stick is scaled by deltaTime. For example,
        // full stick at 60 fps with sensitivity 2 and handMenuSensitivity 1 turns about 0.033
        // degrees per frame.
        Vector2 mouseLookInput = rawMouseLookInput * OperationalMouseSensitivity * (isGamepad ? handMenuSensitivity : 1) * (isGamepad ? Time.deltaTime : 1f);

        float verticalSmoothed = 0f;
        float horizontalSmoothed = 0f;



        // Check if DebugGame's instance and the smoothCam option are valid
        if (DebugGame.Instance != null && DebugGame.Instance.smoothCam)
        {
            // Lerp between the current smooth camera movement and the new input for vertical
            verticalSmoothed = Mathf.Lerp(DebugGame.Instance.currentSmoothCamVelocity.y, rawMouseLookInput.y, DebugGame.Instance.smoothFactor);

            // Lerp between the current smooth camera movement and the new input for horizontal
            horizontalSmoothed = Mathf.Lerp(DebugGame.Instance.currentSmoothCamVelocity.x, rawMouseLookInput.x, DebugGame.Instance.smoothFactor);
            mouseLookInput = new Vector2(horizontalSmoothed, verticalSmoothed) * OperationalMouseSensitivity * (isGamepad ? handMenuSensitivity : 1f) * (isGamepad ? Time.deltaTime : 1f);
        }

        // Modify the final mouseLookInput based on whether the mouse or gamepad is being used
        mouseLookInput *= new Vector2(1, (GameSettings.InvertY ? -1 : 1));

        // Calculate rotation based on horizontal mouse movement
        Quaternion horizontalRotation = Quaternion.Euler(camParent.transform.up * mouseLookInput.x);

        // Apply horizontal rotation
        PlanarDirection = horizontalRotation * PlanarDirection;

        // Project planar direction onto the plane defined by camera up
        PlanarDirection = Vector3.Cross(camParent.transform.up, Vector3.Cross(PlanarDirection, camParent.transform.up));

        // Calculate target rotation based on current planar direction
        Quaternion targetOrientation = Quaternion.LookRotation(PlanarDirection, camParent.transform.up);

        // Apply vertical rotation
        _targetVerticalAngle -= mouseLookInput.y;
        // The stored angle itself is clamped, so input pushed past the limit is dropped rather
        // than banked.
        _targetVerticalAngle = Mathf.Clamp(_targetVerticalAngle, -GetClamp, GetClamp);

        // Calculate target rotation for clamped vertical angle
        Quaternion clampedOrientation = Quaternion.Euler(_targetVerticalAngle, 0, 0);

        // Update target rotation
        targetRotation = targetOrientation * clampedOrientation;
        // Assigns the field, which the local of the same name hides; the stored value is yaw only.
        this.horizontalRotation = targetOrientation;

        // Apply camera shake offset if it exists
        if (cameraShakeOffset != Quaternion.identity)
        {
            // Shake is applied after clamping and is never written back into the angles, so it
            // cannot drift them.
            targetRotation *= cameraShakeOffset;
        }



        // Save the current smoothed values to the DebugGame instance, if valid
        if (DebugGame.Instance != null && DebugGame.Instance.smoothCam)
        {
            DebugGame.Instance.currentSmoothCamVelocity = new Vector2(horizontalSmoothed, verticalSmoothed);
        }

        // Apply the final rotation to the camera
        transform.rotation = targetRotation;
    }

    /// <summary>
    /// Resets the current clamping state to be consistent with the current world rotation. 
    /// </summary>
    public void ResetMouseLookState()
    {

        //handling head
        Quaternion headRot = Quaternion.FromToRotation(PlayerData.instace.playerTransform.up, Vector3.up) * transform.rotation;
        // Removes the player's tilt first so the angles are measured against world up.
        Vector3 headAngles = headRot.eulerAngles;

        float rotationX = headAngles.x;
        float rotationY = headAngles.y;

        // eulerAngles gives 0 to 360; for example 350 becomes -10 so the clamp below works.
        if (rotationX > 180) rotationX = rotationX - 360;
        if (rotationY > 180) rotationY = rotationY - 360;

        PlanarDirection = Quaternion.Euler(0, rotationY, 0) * Vector3.forward;
        // Uses the fixed 89.9 limit, not any custom clamp.
        _targetVerticalAngle = Mathf.Clamp(rotationX, -defaultClamp, defaultClamp);
        targetRotation = transform.rotation;
    }

    /// <summary>
    /// Sets the target rotation. 
    /// </summary>
    public void SetNewRotation(Quaternion newRotation)
    {
        targetRotation = newRotation;
    }

    /// <summary>
    /// Stays in force until ResetClamp. Only HandleMouseLook reads it; ForceHandleMouseLook takes
    /// its own limit.
    /// </summary>
    public void SetNewClamp(float clamp)
    {
        customClamp = clamp;
        hasCustomClamp = true;
    }

    /// <summary>
    /// Resets new clamp. 
    /// </summary>
    public void ResetClamp()
    {
        hasCustomClamp = false;
        customClamp = defaultClamp;
    }

    void LateUpdate()
    {
        // Runs after Update so the camera sits on the body's final position for the frame.
        UpdatePosition();
    }
    public void RecoupleAndTeleportPlayer()
    {
        RecoupleAndTeleportPlayer(Vector3.zero, false);
    }
    public void RecoupleAndTeleportPlayer(Vector3 newForward, bool useNew)
    {
        // A zero newForward keeps the camera's current forward.
        Vector3 globalForward = newForward == Vector3.zero ? transform.forward : newForward;
        // Only the eye height is used; offset and height modifiers are ignored.
        Vector3 globalOffset = PlayerController.Instance.transform.up * wantedNormalLocalPos.y;
        // Puts the body below the camera. For example, a camera at y 10 with eye height 1.84
        // places the body at y 8.16.
        PlayerController.Instance.TeleportToPointInstant(transform.position - globalOffset);
        PlayerData.instace.cameraDecoupled = false;
        PlayerController.Instance.SetCameraForward(globalForward, false, null, useNew);
        //Teleport player to camera position;
    }
    public Vector3 CameraOffset
    {
        get
        {
            return localPos + GetTotalHeightModification() + camParent.up * heightModifier + camParent.up * headBobingController.GetBobbingOffset() * -1f;
        }
    }
    public void UpdatePosition()
    {
        // While decoupled, the camera stays wherever it was last placed.
        if (PlayerData.instace.cameraDecoupled)
        {
            return;
        }
        //handling position
        transform.position = camParent.transform.position + camParent.transform.rotation * localPos;
        transform.position += camParent.transform.up * heightModifier;

        //Height modifier addition
        transform.position += GetTotalHeightModification();

        // Bobbing is subtracted along the parent's up.
        float bobbingOffset = headBobingController.GetBobbingOffset();
        transform.position += camParent.transform.up * bobbingOffset * -1f;
    }
    //actually calcs the position camera should be in, does not change position

    public Vector3 GetCameraWantedPos()
    {
        //handling position
        Vector3 wantedPos = camParent.transform.position + camParent.transform.rotation * localPos;
        // Height-modifier functions and head bobbing are left out, so this is the resting
        // position.
        wantedPos += camParent.transform.up * heightModifier;

        return wantedPos;
    }
    public Quaternion GetCameraWantedRotation()
    {
        // Camera shake is not included.
        Quaternion planarRotation = Quaternion.LookRotation(PlanarDirection, camParent.up);
        Quaternion clampedVerticalRotation = Quaternion.Euler(_targetVerticalAngle, 0, 0);

        return planarRotation * clampedVerticalRotation;
    }

    #region CutsceneMethods

    //To ensure no delays in day night rotation. WE MOVE A PLANAR.
    public void UpdatePlanarDirection(KinematicCharacterMotor Motor)
    {
        // Turns the view with the platform the motor stands on. The attached rigidbody must carry
        // a PhysicsMover.
        PlanarDirection = Motor.AttachedRigidbody.GetComponent<PhysicsMover>().RotationDeltaFromInterpolation * PlanarDirection;
        PlanarDirection = Vector3.ProjectOnPlane(PlanarDirection, Motor.CharacterUp).normalized;
    }


    /// <summary>
    /// Returns look input rather than a rotation: x is yaw and y is pitch. It is nonzero only when
    /// isAFK is set and the target lies within about 49 degrees of the parent's forward, since the
    /// dot product exceeds 0.65.
    /// </summary>
    public Vector3 FollowTarget(float rampUpValue, float rampUpSpeed)
    {
        if (!PlayerData.instace.canRotate)
        {
            return Vector3.zero;
        }


        if (!enteredTrigger && !isAFK)
        {
            return Vector3.zero;
        }

        Vector3 wantedDirection = (mesmerizeTarget.position - transform.position).normalized;
        if (Vector3.Dot(camParent.forward, wantedDirection) > 0.65f && isAFK)
        {

            Quaternion wantedRot = Quaternion.LookRotation(wantedDirection, camParent.up);
            Quaternion currentRot = transform.rotation;

            //Interpolate the camera rotatingac directly towards it.
            Quaternion frameRot = Quaternion.Slerp(currentRot, wantedRot, Time.deltaTime * rampUpSpeed);

            // Per-frame share of the turn. For example, at 60 fps with rampUpSpeed 3, it covers 5%
            // of the remaining angle.
            Quaternion interpDelta = frameRot * Quaternion.Inverse(currentRot);
            //Extract euler then convert to correct input values.
            Vector3 eulerRot = interpDelta.eulerAngles;
            if (eulerRot.x > 180)
            {
                eulerRot.x -= 360;
            }
            if (eulerRot.y > 180)
            {
                eulerRot.y -= 360;
            }
            if (eulerRot.z > 180)
            {
                eulerRot.z -= 360;
            }
            // Pitch is negated because a positive Euler x looks down, while positive look input
            // raises the view.
            return new Vector3(eulerRot.y, -eulerRot.x, 0);
        }
        rampUpValue = 0;
        return Vector3.zero;

    }
    private Vector3 GetRotationDifference(Quaternion finalRotation)
    {
        //Get difference between current rotation and target rotation. Convert to Euler (but on the axisss w care)

        //Isolate W (pitch/yaw)
        Quaternion diffRotation = Quaternion.Euler(finalRotation.eulerAngles.x, finalRotation.eulerAngles.y, 0) * Quaternion.Inverse(camParent.rotation);

        Vector3 inputEquivalent = diffRotation.eulerAngles;
        if (inputEquivalent.x > 180)
        {
            inputEquivalent.x -= 360;
        }
        if (inputEquivalent.y > 180)
        {
            inputEquivalent.y -= 360;
        }

        return new Vector3(inputEquivalent.y, inputEquivalent.x, 0);

    }


    #endregion

    public void SetCameraForward(Vector3 newForward)
    {
        // Pitch is taken against world y. For example, forward (0, 0.5, 0.866) gives -30, looking
        // up.
        _targetVerticalAngle = -Mathf.Asin(newForward.normalized.y) * Mathf.Rad2Deg;
        _targetVerticalAngle = Mathf.Clamp(_targetVerticalAngle, -defaultClamp, defaultClamp);
        // A forward parallel to up projects to zero, which leaves LookRotation with a zero vector.
        Vector3 projected = Vector3.ProjectOnPlane(newForward, camParent.up).normalized;
        PlanarDirection = projected;
        Quaternion TargetRotation = Quaternion.LookRotation(PlanarDirection, camParent.up);

        Quaternion ClampedRotation = Quaternion.Euler(_targetVerticalAngle, 0.0f, 0.0f);

        transform.rotation = TargetRotation * ClampedRotation;
    }

    public void ResetHeightModifier()
    {
        heightModifier = 0;
    }

    /// <summary>
    /// Forces the camera to handle mouse look and updates its rotation based on input values, aka ignore any things that preventy mouse look
    /// </summary>
    public void ForceHandleMouseLook(float verticalClamp = 89.9f, float horizontalClamp = 360, Vector3 startForward = default, Transform referenceTransform = null)
    {
        // Runs only when normal look is blocked by one of these flags, and never while paused.
        if (PlayerData.instace.canMove && PlayerData.instace.canRotate && PlayerData.instace.canRotateCamera && !PlayerData.instace.cameraDecoupled) return;
        if (PlayerData.instace.isPaused) return;
        // Modify the mouseLookInput calculation based on the selected input method
        Vector2 rawMouseLookInput = InputManager.Instance.Input.Player.Look.ReadValue<Vector2>();

        // Check if the control is of type Gamepad
        //Here Look corresponds to the action map called LookAction
        bool isGamepad = InputManager.Instance.Input.Player.Look.activeControl?.device is UnityEngine.InputSystem.Gamepad;

        Vector2 mouseLookInput = rawMouseLookInput * OperationalMouseSensitivity * (isGamepad ? handMenuSensitivity : 1f) * (isGamepad ? Time.deltaTime : 1f);

        float verticalSmoothed = 0f;
        float horizontalSmoothed = 0f;

        // Check if DebugGame's instance and the smoothCam option are valid
        if (DebugGame.Instance != null && DebugGame.Instance.smoothCam)
        {
            // Lerp between the current smooth camera movement and the new input for vertical
            verticalSmoothed = Mathf.Lerp(DebugGame.Instance.currentSmoothCamVelocity.y, rawMouseLookInput.y, DebugGame.Instance.smoothFactor);

            // Lerp between the current smooth camera movement and the new input for horizontal
            horizontalSmoothed = Mathf.Lerp(DebugGame.Instance.currentSmoothCamVelocity.x, rawMouseLookInput.x, DebugGame.Instance.smoothFactor);
            mouseLookInput = new Vector2(horizontalSmoothed, verticalSmoothed) * OperationalMouseSensitivity * (isGamepad ? handMenuSensitivity : 1f) * (isGamepad ? Time.deltaTime : 1f);
        }

        // Modify the final mouseLookInput based on whether the mouse or gamepad is being used
        mouseLookInput *= new Vector2(1, (GameSettings.InvertY ? -1 : 1));

        // Calculate rotation based on horizontal mouse movement
        _targetHorizontalAngle += mouseLookInput.x;
        if (horizontalClamp < 360)
        {
            float MOUSE_BASIS;
            float rawByClamp;
            float clampedByConstraints;
            float choppedBackToBasis;
            if (referenceTransform != null)
            {
                Vector3 refForward = referenceTransform.forward;
                refForward.y = 0;
                // A flattened forward near zero, when looking straight up or down, falls back to
                // world forward so LookRotation gets a usable vector.
                if (refForward.sqrMagnitude < 0.0001f) refForward = Vector3.forward;
                MOUSE_BASIS = NormalizeAngle(Quaternion.LookRotation(refForward).eulerAngles.y);
            }
            else
            {
                Vector3 startForwardToUse = startForward != default ? startForward : transform.forward;
                startForwardToUse.y = 0;
                if (startForwardToUse.sqrMagnitude < 0.0001f) startForwardToUse = Vector3.forward;
                MOUSE_BASIS = NormalizeAngle(Quaternion.LookRotation(startForwardToUse).eulerAngles.y);
            }

            if (referenceTransform != null)
            {
                Quaternion worldHorizontal = referenceTransform.rotation * Quaternion.AngleAxis(_targetHorizontalAngle, Vector3.up);
                rawByClamp = NormalizeAngle(worldHorizontal.eulerAngles.y);
            }
            else
            {
                rawByClamp = NormalizeAngle(_targetHorizontalAngle);
            }

            // Offset from the basis is limited to plus or minus horizontalClamp. For example,
            // basis 90, clamp 45 and yaw 150 give an offset of 60, cut to 45.
            clampedByConstraints = Mathf.Clamp(NormalizeAngle(rawByClamp - MOUSE_BASIS), -horizontalClamp, horizontalClamp);
            // Continuing the example, the final yaw is 135.
            choppedBackToBasis = NormalizeAngle(MOUSE_BASIS + clampedByConstraints);

            // 3. Convert back to the relative angle the reference transform uses.
            if (referenceTransform != null)
            {
                Quaternion desiredWorldHorizontal = Quaternion.AngleAxis(choppedBackToBasis, Vector3.up);
                Quaternion desiredRelativeHorizontal = Quaternion.Inverse(referenceTransform.rotation) * desiredWorldHorizontal;
                // Stored relative to the reference, because that is how the next call reads it.
                _targetHorizontalAngle = NormalizeAngle(desiredRelativeHorizontal.eulerAngles.y);
            }
            else
            {
                _targetHorizontalAngle = choppedBackToBasis;
            }
        }
        // Yaw 0 faces the parent's forward axis, Vector3.forward rotated about camParent.up.
        Quaternion horizontalRotation = Quaternion.AngleAxis(_targetHorizontalAngle, camParent.up);

        // Calculate planar direction for the camera (direction without vertical component)
        PlanarDirection = horizontalRotation * Vector3.forward;

        // Apply vertical rotation
        _targetVerticalAngle -= mouseLookInput.y;
        // A limit of 360 or more turns off pitch clamping.
        if (verticalClamp < 360)
        {
            _targetVerticalAngle = Mathf.Clamp(_targetVerticalAngle, -verticalClamp, verticalClamp);
        }

        // Calculate target rotation for clamped vertical angle
        if (referenceTransform != null)
        {
            // Calculate horizontal rotation relative to the target object
            Quaternion relativeHorizontalRotation = Quaternion.AngleAxis(_targetHorizontalAngle, Vector3.up);
            Quaternion clampedVerticalRotation = Quaternion.Euler(_targetVerticalAngle, 0, 0);

            // Combine the horizontal and vertical rotations
            Quaternion horizontalAndVerticalRotation = relativeHorizontalRotation * clampedVerticalRotation;

            // Apply the rotation relative to the object the camera is following
            targetRotation = referenceTransform.rotation * horizontalAndVerticalRotation; // Global rotation for the camera

            this.horizontalRotation = referenceTransform.rotation * relativeHorizontalRotation; // Apply horizontal rotation relative to the target
        }
        else
        {
            // Handle the default behavior (without a reference object)
            Quaternion clampedVerticalRotation = Quaternion.Euler(_targetVerticalAngle, 0, 0);

            // Calculate target rotation based on the horizontal rotation (global)
            targetRotation = horizontalRotation * clampedVerticalRotation; // Horizontal rotation * vertical rotation

            this.horizontalRotation = horizontalRotation; // Global horizontal rotation
        }
        if (cameraShakeOffset != Quaternion.identity)
        {
            targetRotation *= cameraShakeOffset;
        }

        // Save the current smoothed values to the DebugGame instance, if valid
        if (DebugGame.Instance != null && DebugGame.Instance.smoothCam)
        {
            DebugGame.Instance.currentSmoothCamVelocity = new Vector2(horizontalSmoothed, verticalSmoothed);
        }

        // Apply the final rotation to the camera
        transform.rotation = targetRotation;
    }

    private float NormalizeAngle(float angle)
    {
        // The double modulo is needed because C# % keeps the sign of the dividend. Results fall in
        // (-180, 180]: for example, -190 gives 170 and 540 gives 180.
        angle = ((angle % 360f) + 360f) % 360f; // keep within [0, 360)
        if (angle > 180f)
        {
            angle -= 360f;
        }
        return angle;
    }

    /// <summary>
    /// The event is static, so it would keep calling a destroyed instance without this.
    /// </summary>
    void OnDestroy()
    {
        ResolutionHandler.onNewTex.RemoveListener(UpdateCameraTex);
    }
}
