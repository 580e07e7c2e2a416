/*
 * Turns this object each frame so that a chosen local axis points at a camera, with optional
 * per-axis locks, smoothing and an update-rate cap. Awake resolves the camera once: Camera.main or
 * the assigned camera, falling back to any Camera found in the scene. Update applies the cap and
 * calls Billboard. Billboard takes a base rotation from GetTargetRotation, copies locked Euler
 * components from the current rotation, and writes the result through the RectTransform when there
 * is one.
 */
using UnityEngine;
using NaughtyAttributes;

public class GenericBillboard : MonoBehaviour
{
    [Header("Billboard Settings")]
    [SerializeField] public bool isActive = true;
    /// <summary>
    /// The dropdown offers the six entries from GetAxisOptions, and any other value is treated as
    /// forward by GetTargetRotation.
    /// </summary>
    [SerializeField, Dropdown("GetAxisOptions")] private Vector3 faceAxis = Vector3.forward;
    [SerializeField] private bool useMainCamera = true;
    [SerializeField, HideIf("useMainCamera")] private Camera targetCamera;
    
    [Header("Options")]
    [SerializeField] private bool invertDirection = false;
    [SerializeField] private bool lockXRotation = false;
    [SerializeField] private bool lockYRotation = false;
    [SerializeField] private bool lockZRotation = false;
    
    [Header("Smooth Rotation")]
    [SerializeField] private bool useRotateSpeed = false;
    [SerializeField, ShowIf("useRotateSpeed")] private float rotationSpeed = 5.0f;

    [Header("Frame Rate")]
    [SerializeField] private bool limitFrameRate = false;
    [SerializeField, ShowIf("limitFrameRate")] private float targetFrameRate = 24f;
    
    private Transform _transform;
    private RectTransform _rectTransform;
    private Camera _camera;
    private float lastUpdateTime;
    private float updateInterval;

    /// <summary>
    /// Start computes the interval only once, so this play-mode button reapplies a changed
    /// targetFrameRate. For example, 24 gives about 0.0417 s.
    /// </summary>
    [Button(null, EButtonEnableMode.Playmode)]
    private void UpdateTargetFrameRate()
    {
        updateInterval = 1f / targetFrameRate;
    }
    
    private void Awake()
    {
        _transform = transform;
        _rectTransform = GetComponent<RectTransform>();
        
        if (useMainCamera)
        {
            _camera = Camera.main;
        }
        else
        {
            _camera = targetCamera;
        }
        
        if (_camera == null)
        {
            // Used only when neither Camera.main nor the assigned camera exists.
            _camera = FindObjectOfType<Camera>();
        }
    }
    
    private void Start()
    {
        updateInterval = 1f / targetFrameRate;
        lastUpdateTime = Time.time;
    }
    
    private void Update()
    {
        if (!isActive) return;
        if (_camera == null) return;
        
        // With a 24 fps cap (about 0.0417 s), a game running at 60 fps reaches the interval on
        // every third frame (0.05 s), so the object turns about 20 times a second.
        if (limitFrameRate && Time.time - lastUpdateTime < updateInterval)
        {
            return;
        }
        
        if (limitFrameRate)
        {
            lastUpdateTime = Time.time;
        }

        Billboard();
    }
    
    private void Billboard()
    {
        // LookRotation of this vector points local +Z at the camera, and inverting it points +Z
        // away.
        Vector3 directionToCamera = _camera.transform.position - _transform.position;
        if (invertDirection)
        {
            directionToCamera = -directionToCamera;
        }

        Quaternion targetRotation = GetTargetRotation(directionToCamera);

        // Apply axis locks by constraining euler angles
        Vector3 euler = targetRotation.eulerAngles;
        // A locked component keeps the value the object already has, so the object never turns on
        // that axis.
        Vector3 currentEuler = _transform.rotation.eulerAngles;

        if (lockXRotation)
        {
            euler.x = currentEuler.x;
        }

        if (lockYRotation)
        {
            euler.y = currentEuler.y;
        }

        if (lockZRotation)
        {
            euler.z = currentEuler.z;
        }

        targetRotation = Quaternion.Euler(euler);

        Quaternion currentRotation = _rectTransform != null
            ? _rectTransform.rotation
            : _transform.rotation;

        // The Lerp factor rotationSpeed*deltaTime eases toward the target. Speed 5 at 60 fps
        // covers about 8% of the remaining angle per update.
        Quaternion finalRotation = useRotateSpeed
            ? Quaternion.Lerp(currentRotation, targetRotation, rotationSpeed * Time.deltaTime)
            : targetRotation;

        if (_rectTransform != null)
        {
            _rectTransform.rotation = finalRotation;
        }
        else
        {
            _transform.rotation = finalRotation;
        }
    }
    
    private Quaternion GetTargetRotation(Vector3 directionToCamera)
    {
        if (faceAxis == Vector3.forward)
        {
            return Quaternion.LookRotation(directionToCamera);
        }
        else if (faceAxis == Vector3.back)
        {
            return Quaternion.LookRotation(-directionToCamera);
        }
        else if (faceAxis == Vector3.up)
        {
            // Turning 90 degrees about X maps local +Y onto the looked-at +Z, so +Y faces the
            // camera.
            return Quaternion.LookRotation(directionToCamera, Vector3.up) * Quaternion.Euler(90f, 0f, 0f);
        }
        else if (faceAxis == Vector3.down)
        {
            // A -90° turn about X maps local -Y onto the looked-at +Z, so -Y faces the camera.
            return Quaternion.LookRotation(directionToCamera, Vector3.up) * Quaternion.Euler(-90f, 0f, 0f);
        }
        else if (faceAxis == Vector3.right)
        {
            // A -90° turn about Y maps local +X onto +Z. The +90° in the next branch does the same
            // for -X.
            return Quaternion.LookRotation(directionToCamera, Vector3.up) * Quaternion.Euler(0f, -90f, 0f);
        }
        else if (faceAxis == Vector3.left)
        {
            return Quaternion.LookRotation(directionToCamera, Vector3.up) * Quaternion.Euler(0f, 90f, 0f);
        }
        else
        {
            return Quaternion.LookRotation(directionToCamera);
        }
    }
    
    private DropdownList<Vector3> GetAxisOptions()
    {
        DropdownList<Vector3> options = new DropdownList<Vector3>();
        options.Add("Forward (Z+)", Vector3.forward);
        options.Add("Back (Z-)", Vector3.back);
        options.Add("Up (Y+)", Vector3.up);
        options.Add("Down (Y-)", Vector3.down);
        options.Add("Right (X+)", Vector3.right);
        options.Add("Left (X-)", Vector3.left);
        return options;
    }

    public void SetTargetCamera(Camera camera)
    {
        // The serialized fields are updated too, so useMainCamera and targetCamera match the
        // camera that is actually in use.
        _camera = camera;
        useMainCamera = false;
        targetCamera = camera;
    }

    public void SetFaceAxis(Vector3 axis)
    {
        faceAxis = axis;
    }

    public void SetActive(bool activeState)
    {
        isActive = activeState;
    }

    public void SetUseRotateSpeed(bool useLerp, float speed = 5f)
    {
        useRotateSpeed = useLerp;
        rotationSpeed = speed;
    }

    /// <summary>
    /// Leaves rotationSpeed as it was, unlike the two-argument overload, which defaults the speed
    /// to 5.
    /// </summary>
    public void SetUseRotateSpeed(bool useLerp)
    {
        useRotateSpeed = useLerp;
    }
    
    private void OnValidate()
    {
        // When the main camera is chosen, the hidden targetCamera field is cleared so a stale
        // reference is not kept.
        if (useMainCamera && targetCamera != null)
        {
            targetCamera = null;
        }
    }
}
