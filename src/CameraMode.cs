using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;

public class CameraMode : MonoBehaviour
{
    [Header("Camera Settings")] [SerializeField] private float mouseSensitivity = 3f;
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float fovChangeSpeed = 5f;
    [SerializeField] private float minFOV = 10f;
    [SerializeField] private float maxFOV = 180f;

    [Header("Isometric Settings")] [SerializeField] private float orthographicSizeChangeSpeed = 2f;
    [SerializeField] private float minOrthographicSize = 1f;
    [SerializeField] private float maxOrthographicSize = 50f;

    [Header("Path System")] [SerializeField] private float pathSpeed = 1f;
    [SerializeField] private Color pathColor = Color.cyan;
    [SerializeField] private Color pointColor = new Color(1f, 0.5f, 0f, 0.8f);
    [SerializeField] private int pathSmoothness = 10;
    [SerializeField] private AnimationCurve easingCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private bool loopPath = true;
    [SerializeField] private KeyCode loadPathKey = KeyCode.F5;
    [SerializeField] private KeyCode savePathKey = KeyCode.F8;

    [Header("Camera Path Scriptable Object")] [SerializeField]
    private CameraPathSO cameraPathSO;

    [SerializeField] private bool autoLoadOnStart = false;

    [Header("Screenshot Settings")] [SerializeField]
    private string screenshotSavePath = "";

    [SerializeField] private Material screenshotMaterial;

    [Header("Animation Rendering")] [SerializeField]
    private string animationSavePath = "";

    [SerializeField] private float frameRate = 24f;
    private bool isRenderingAnimation = false;
    [SerializeField] private Vector3 colliderOffset = Vector3.zero;

    [Header("Player Collider")] [SerializeField]
    private GameObject playerColliderObject;

    private List<CameraPathPoint> cameraPathPoints = new List<CameraPathPoint>();

    private Camera playerCamera;
    private GameObject playerCameraObject;
    private float storedFOV;
    private float rotationX = 0f;
    private float rotationY = 0f;
    private bool isIsometricMode = false;
    private bool storedOrthographic;
    private float storedOrthographicSize;
    private bool followingPath = false;
    private float pathProgress = 0f;
    private float totalPathLength = 0f;
    private int currentSegment = 0;
    private float segmentProgress = 0f;
    private GameObject pathVisualization;
    private List<GameObject> pointVisualizers = new List<GameObject>();
    private bool initialized = false;
    private bool inControl = true;
    private bool canSeeHands = false;

    private static CameraMode _instance;

    public static CameraMode Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // A second instance destroys its whole GameObject, not just this component, and the first
        // instance stays.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    [System.Serializable]
    public class CameraPathPoint
    {
        public Vector3 position;
        public Quaternion rotation;
        public float fieldOfView;
        /// <summary>
        /// This is the distance to the next index, and the last point wraps to index 0.
        /// </summary>
        public float distanceToNext; // Will be calculated when path is created

        public CameraPathPoint(Vector3 pos, Quaternion rot, float fov)
        {
            this.position = pos;
            this.rotation = rot;
            this.fieldOfView = fov;
            this.distanceToNext = 0f;
        }
    }

    public void Initialize(Camera playerCamera)
    {
        // A second call does nothing until Cleanup clears the flag.
        if (initialized) return;

        this.playerCamera = playerCamera;
        this.playerCameraObject = playerCamera.gameObject;
        storedFOV = playerCamera.fieldOfView;
        storedOrthographic = playerCamera.orthographic;
        storedOrthographicSize = playerCamera.orthographicSize;
        initialized = true;

        // Initialize rotation values from current camera
        Vector3 currentRotation = playerCamera.transform.rotation.eulerAngles;
        rotationX = currentRotation.x;
        rotationY = currentRotation.y;
        // eulerAngles returns 0..360, so a slight upward pitch reads as 350. Mapping that to -10
        // stops the ±90 clamp from snapping it to 90. Yaw is never clamped and needs no mapping.
        if (rotationX > 180) rotationX -= 360; // Normalize to -180 to 180 range

        // Make sure the cameraPathSO is using this camera for its operations
        if (cameraPathSO != null)
        {
            cameraPathSO.targetCamera = playerCamera;
        }

        if (autoLoadOnStart && cameraPathSO != null && cameraPathSO.PointCount > 0)
        {
            LoadFromScriptableObject();
        }

        if (playerColliderObject != null) playerColliderObject.SetActive(true);

        Debug.Log("Camera Mode initialized");
    }

    public Camera GetPlayerCamera()
    {
        return playerCamera;
    }

    public void Cleanup()
    {
        if (!initialized) return;

        // Restore original camera settings
        if (playerCamera != null)
        {
            playerCamera.fieldOfView = storedFOV;
            playerCamera.orthographic = storedOrthographic;
            playerCamera.orthographicSize = storedOrthographicSize;
        }

        // Clean up camera path points and visualizations
        ClearCameraPoints();

        // Clean up collider
        if (playerColliderObject != null) playerColliderObject.SetActive(false);

        // Reset state
        isIsometricMode = false;
        initialized = false;
        followingPath = false;
        inControl = true;
        canSeeHands = false;

        Debug.Log("Camera Mode cleaned up");
    }

    public void Update()
    {
        if (!initialized) return;
        if (!canSeeHands && Input.GetKeyDown(KeyCode.H))
        {
            canSeeHands = true;
            GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(false, 0f);
        }
        else if (canSeeHands && Input.GetKeyDown(KeyCode.H))
        {
            canSeeHands = false;
            GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(true, 0f);
        }

        // Isometric mode toggle
        if (Input.GetKeyDown(KeyCode.U))
        {
            ToggleIsometricMode();
        }

        // Handle camera positions and following
        HandleCameraPoints();

        if (inControl)
        {
            HandleCameraMovement();
        }

        // This runs after movement, so the collider tracks this frame's camera position.
        if (playerColliderObject != null)
        {
            playerColliderObject.transform.position = playerCameraObject.transform.position + colliderOffset;
        }

        // Clear all camera points
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            ClearCameraPoints();
        }

        if (Input.GetKeyDown(loadPathKey) && cameraPathSO != null)
        {
            LoadFromScriptableObject();
        }

        if (Input.GetKeyDown(savePathKey) && cameraPathSO != null)
        {
            SaveToScriptableObject();
        }
    }

    private void ToggleIsometricMode()
    {
        isIsometricMode = !isIsometricMode;

        if (isIsometricMode)
        {
            playerCamera.orthographic = true;
            // Convert FOV to orthographic size when enabling isometric mode
            float fov = playerCamera.fieldOfView;
            float distance = 10f; // Approximate distance for conversion
            // Example: a 60° FOV gives 2*10*tan(30°) ≈ 11.55 units of height at distance 10. Half
            // of that, about 5.77, becomes the orthographic size.
            float size = 2f * distance * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
            playerCamera.orthographicSize = size * 0.5f;
            playerCamera.orthographicSize = Mathf.Clamp(playerCamera.orthographicSize,
                minOrthographicSize, maxOrthographicSize);
            Debug.Log("Isometric mode enabled");
        }
        else
        {
            playerCamera.orthographic = false;
            Debug.Log("Isometric mode disabled");
        }
    }

    private void HandleCameraMovement()
    {
        // Handle camera rotation
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        // Subtracting makes pushing the mouse up pitch the view up. A positive X angle in Unity
        // tilts the view down.
        rotationX -= mouseY * mouseSensitivity;
        rotationY += mouseX * mouseSensitivity;

        rotationX = Mathf.Clamp(rotationX, -90f, 90f);
        playerCameraObject.transform.localRotation = Quaternion.Euler(rotationX, rotationY, 0);

        // Handle camera movement
        float currentSpeed = 1f;
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            currentSpeed = 2.5f;
        // Alt is checked after Shift, so with both held Alt's factor of 5 wins. Example: moveSpeed
        // 5 gives 25 units/s.
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            currentSpeed = 5f;

        Vector3 moveDir = Vector3.zero;
        if (Input.GetKey(KeyCode.W)) moveDir += playerCameraObject.transform.forward;
        if (Input.GetKey(KeyCode.S)) moveDir -= playerCameraObject.transform.forward;
        if (Input.GetKey(KeyCode.A)) moveDir -= playerCameraObject.transform.right;
        if (Input.GetKey(KeyCode.D)) moveDir += playerCameraObject.transform.right;
        if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space)) moveDir += Vector3.up;
        if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.LeftControl)) moveDir -= Vector3.up;

        if (moveDir.magnitude > 0)
        {
            // Normalising keeps diagonal and combined moves at the same speed as a single key.
            moveDir.Normalize();
            playerCameraObject.transform.position +=
                moveDir * moveSpeed * currentSpeed * Time.deltaTime;
        }

        // Handle FOV/size change with mouse scroll
        float scrollDelta = Input.GetAxis("Mouse ScrollWheel");
        if (scrollDelta != 0)
        {
            if (isIsometricMode)
            {
                // Change orthographic size in isometric mode
                float newSize = playerCamera.orthographicSize - scrollDelta * orthographicSizeChangeSpeed;
                playerCamera.orthographicSize = Mathf.Clamp(newSize, minOrthographicSize, maxOrthographicSize);
            }
            else
            {
                // Change FOV in perspective mode
                float newFOV = playerCamera.fieldOfView - scrollDelta * fovChangeSpeed;
                playerCamera.fieldOfView = Mathf.Clamp(newFOV, minFOV, maxFOV);
            }
        }
    }

    private void TakeUpscaledScreenshot()
    {
        // Use custom screenshot path if set, otherwise use the Pictures folder as default
        string savePath = screenshotSavePath;

        if (string.IsNullOrEmpty(savePath))
        {
            savePath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            Debug.Log("Using desktop as default screenshot path");
        }

        if (GlobalLogicData.Instance == null || GlobalLogicData.Instance.screenTexture == null)
        {
            Debug.Log("Screen texture is null or not accessible");
            return;
        }

        try
        {
            // Get current render texture
            RenderTexture sourceRT = (RenderTexture)GlobalLogicData.Instance.screenTexture.texture;
            int originalWidth = sourceRT.width;
            int originalHeight = sourceRT.height;

            // Calculate exactly 12x scale
            int scaledWidth = originalWidth * 12;
            int scaledHeight = originalHeight * 12;

            // Create intermediate render texture with original size for applying post-process effect
            RenderTexture intermediateRT = RenderTexture.GetTemporary(originalWidth, originalHeight);

            // Apply material effects at original resolution
            if (screenshotMaterial != null)
            {
                Graphics.Blit(sourceRT, intermediateRT, screenshotMaterial);
            }
            else
            {
                Graphics.Blit(sourceRT, intermediateRT);
            }

            // Create a material with point filtering
            Material pointMaterial = new Material(Shader.Find("Unlit/Texture"));
            pointMaterial.mainTexture = intermediateRT;
            // mainTexture here is intermediateRT, so point sampling keeps each source pixel a
            // sharp 12x12 block instead of blurring it.
            pointMaterial.mainTexture.filterMode = FilterMode.Point;

            // Create temporary render texture for scaled output
            RenderTexture scaledRT = RenderTexture.GetTemporary(scaledWidth, scaledHeight, 0);
            scaledRT.filterMode = FilterMode.Point; // Set to point filtering for blocky appearance

            // Blit with the point filtering material to scale up the result
            Graphics.Blit(intermediateRT, scaledRT, pointMaterial);

            // Save to file
            RenderTexture.active = scaledRT;
            Texture2D screenshot = new Texture2D(scaledWidth, scaledHeight, TextureFormat.RGB24, false);
            screenshot.filterMode = FilterMode.Point;
            screenshot.ReadPixels(new Rect(0, 0, scaledWidth, scaledHeight), 0, 0);
            screenshot.Apply();

            RenderTexture.active = null;

            string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            string screenshotPath = Path.Combine(savePath, $"BridezoScreenshot_{timestamp}.png");

            // Ensure directory exists
            Directory.CreateDirectory(Path.GetDirectoryName(screenshotPath));

            byte[] bytes = screenshot.EncodeToPNG();
            File.WriteAllBytes(screenshotPath, bytes);

            // Clean up temporary resources
            Destroy(screenshot);
            Destroy(pointMaterial);
            RenderTexture.ReleaseTemporary(scaledRT);
            RenderTexture.ReleaseTemporary(intermediateRT);

            Debug.Log($"Point-filtered screenshot saved to: {screenshotPath}");
        }
        catch (Exception e)
        {
            Debug.Log($"Error taking screenshot: {e.Message}");
        }
    }

    private void HandleCameraPoints()
    {
        // Add camera point - records both position and rotation
        if (Input.GetKeyDown(KeyCode.O))
        {
            AddCameraPoint();
        }

        // Toggle path following
        if (Input.GetKeyDown(KeyCode.P))
        {
            followingPath = !followingPath;

            // With fewer than two points the flag still flips, but control and markers stay.
            // FollowPath is skipped further down.
            if (followingPath && cameraPathPoints.Count >= 2)
            {
                // Reset path progress when starting to follow
                ResetPathNavigation();

                inControl = false;
                SetVisualizationsVisible(false);
            }
            else
            {
                inControl = true;
                SetVisualizationsVisible(true);
            }
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                // Only start animation rendering if not already rendering
                if (!isRenderingAnimation)
                {
                    StartCoroutine(RenderCameraPathToImageSequence());
                }
                else
                {
                    Debug.Log("Animation rendering already in progress");
                }
            }
            else
            {
                TakeUpscaledScreenshot();
            }
        }

        // Speed control with Mouse Scroll when following path
        if (followingPath)
        {
            // The wheel is shared with zoom. During playback inControl is false, so
            // HandleCameraMovement is skipped and the wheel only sets speed.
            float scrollDelta = Input.GetAxis("Mouse ScrollWheel");
            if (scrollDelta != 0)
            {
                pathSpeed += scrollDelta * 0.5f;
                // Each wheel step changes the speed by half the scroll delta, kept within 0.1 to
                // 10 units/s.
                pathSpeed = Mathf.Clamp(pathSpeed, 0.1f, 10f);
                Debug.Log($"Path Speed: {pathSpeed.ToString("F2")} units/sec");
            }
        }

        // Update camera path following
        if (followingPath && cameraPathPoints.Count >= 2 && !isRenderingAnimation)
        {
            FollowPath();
        }
    }

    // Reset path progress and recalculate distances when path is changed
    private void ResetPathNavigation()
    {
        pathProgress = 0f;
        CalculatePathLengths();
    }

    // Calculate the length between each point and total path length
    private void CalculatePathLengths()
    {
        if (cameraPathPoints.Count < 2) return;

        totalPathLength = 0f;

        for (int i = 0; i < cameraPathPoints.Count; i++)
        {
            // The last point always measures back to the first, even when loopPath is off.
            // Example: (0,0,0), (3,0,0), (3,4,0) gives 3 + 4 + 5 = 12.
            int nextIndex = (i + 1) % cameraPathPoints.Count;
            float distance = Vector3.Distance(cameraPathPoints[i].position, cameraPathPoints[nextIndex].position);
            cameraPathPoints[i].distanceToNext = distance;
            totalPathLength += distance;
        }

        Debug.Log($"Total path length: {totalPathLength.ToString("F2")} units");
    }

    // Show or hide all point visualizers
    private void SetVisualizationsVisible(bool visible)
    {
        foreach (var visualizer in pointVisualizers)
        {
            // Destroyed Unity objects compare equal to null, so destroyed markers are skipped
            // here.
            if (visualizer != null)
            {
                visualizer.SetActive(visible);
            }
        }

        if (pathVisualization != null)
        {
            pathVisualization.SetActive(visible);
        }
    }

    private void AddCameraPoint()
    {
        CameraPathPoint newPoint = new CameraPathPoint(
            playerCameraObject.transform.position,
            playerCameraObject.transform.rotation,
            playerCamera.fieldOfView
        );

        cameraPathPoints.Add(newPoint);

        // Recalculate path lengths
        CalculatePathLengths();

        // A point added during playback gets no marker, and it won't appear when the markers are
        // shown again.
        if (!followingPath)
        {
            CreatePointVisualizer(newPoint, cameraPathPoints.Count - 1);
            UpdatePathVisualization();
        }

        Debug.Log($"Added camera point {cameraPathPoints.Count}");
    }

    private void FollowPath()
    {
        if (cameraPathPoints.Count < 2) return;

        // Calculate how much to move along the whole path
        float pathDistance = pathSpeed * Time.deltaTime;
        // totalPathLength must already be computed and nonzero. Example: a speed of 1 over a
        // 12-unit loop adds 1/12 per second, so one lap takes 12 s.
        pathProgress += pathDistance / totalPathLength;

        // Handle looping or end of path
        if (!loopPath && pathProgress >= 1f)
        {
            // Stop at the last point if not looping
            pathProgress = 1f;
            followingPath = false;

            // Resume control when the path is complete
            inControl = true;

            SetVisualizationsVisible(true);

            // Set to last point
            int lastIndex = cameraPathPoints.Count - 1;
            playerCameraObject.transform.position = cameraPathPoints[lastIndex].position;
            playerCameraObject.transform.rotation = cameraPathPoints[lastIndex].rotation;
            playerCamera.fieldOfView = cameraPathPoints[lastIndex].fieldOfView;
            return;
        }

        // If looping, wrap around
        if (pathProgress >= 1f)
        {
            // Only the fraction is kept, so the overshoot past 1 carries into the next lap instead
            // of snapping back to the start.
            pathProgress %= 1f;
        }

        // Find the current segment based on progress
        float exactSegment = pathProgress * cameraPathPoints.Count;
        int segment = Mathf.FloorToInt(exactSegment);
        float segmentProgress = exactSegment - segment;

        // Calculate surrounding point indices
        int i0 = segment - 1;
        int i1 = segment;
        int i2 = segment + 1;
        int i3 = segment + 2;

        // Handle wrapping/clamping based on loop setting
        if (loopPath)
        {
            // Adding Count before the modulo turns -1 into the last index. Example: with 3 points,
            // segment 0 uses 2, 0, 1, 2.
            i0 = (i0 + cameraPathPoints.Count) % cameraPathPoints.Count;
            i1 = i1 % cameraPathPoints.Count;
            i2 = i2 % cameraPathPoints.Count;
            i3 = i3 % cameraPathPoints.Count;
        }
        else
        {
            // Clamping repeats the end points as their own neighbours, so the open path has no
            // curve past its ends.
            i0 = Mathf.Clamp(i0, 0, cameraPathPoints.Count - 1);
            i1 = Mathf.Clamp(i1, 0, cameraPathPoints.Count - 1);
            i2 = Mathf.Clamp(i2, 0, cameraPathPoints.Count - 1);
            i3 = Mathf.Clamp(i3, 0, cameraPathPoints.Count - 1);
        }

        // Calculate positions using Catmull-Rom spline
        Vector3 p0 = cameraPathPoints[i0].position;
        Vector3 p1 = cameraPathPoints[i1].position;
        Vector3 p2 = cameraPathPoints[i2].position;
        Vector3 p3 = cameraPathPoints[i3].position;

        segmentProgress = easingCurve.Evaluate(segmentProgress);

        // Calculate interpolated position
        Vector3 position = CatmullRomPosition(p0, p1, p2, p3, segmentProgress);

        // Use slerp-based interpolation for smoother, more consistent rotations
        Quaternion rotation = GetInterpolatedRotation(i0, i1, i2, i3, segmentProgress);

        // Interpolate FOV
        float fov = GetInterpolatedFOV(i0, i1, i2, i3, segmentProgress);

        // Apply interpolated values to camera
        playerCameraObject.transform.position = position;
        playerCameraObject.transform.rotation = rotation;
        playerCamera.fieldOfView = fov;
    }

    // Rotation interpolation using a technique similar to Catmull-Rom spline but with quaternions
    private Quaternion GetInterpolatedRotation(int i0, int i1, int i2, int i3, float t)
    {
        // Get the rotations
        Quaternion q0 = cameraPathPoints[i0].rotation;
        Quaternion q1 = cameraPathPoints[i1].rotation;
        Quaternion q2 = cameraPathPoints[i2].rotation;
        Quaternion q3 = cameraPathPoints[i3].rotation;

        // Ensure shortest path by checking dot product sign
        if (Quaternion.Dot(q0, q1) < 0) q0 = new Quaternion(-q0.x, -q0.y, -q0.z, -q0.w);
        if (Quaternion.Dot(q1, q2) < 0) q2 = new Quaternion(-q2.x, -q2.y, -q2.z, -q2.w);
        if (Quaternion.Dot(q2, q3) < 0) q3 = new Quaternion(-q3.x, -q3.y, -q3.z, -q3.w);

        // Calculate smooth joint tangents at q1 and q2
        Quaternion q1a = QuaternionSquadSetup(q0, q1, q2);
        Quaternion q2a = QuaternionSquadSetup(q1, q2, q3);

        // Interpolate between q1 and q2 with the tangent quaternions
        // Then slerp between these results
        return QuaternionSquad(q1, q1a, q2a, q2, t);
    }

    // Helper function to calculate smooth rotation at a point
    private Quaternion QuaternionSquadSetup(Quaternion prev, Quaternion current, Quaternion next)
    {
        // Calculate the tangent at the current point
        Quaternion invCurrent = Quaternion.Inverse(current);

        // First term: current^-1 * prev
        Quaternion term1 = invCurrent * prev;

        // Second term: current^-1 * next
        Quaternion term2 = invCurrent * next;

        // Take the logarithms for spherical blending
        Quaternion log1 = QuaternionLog(term1);
        Quaternion log2 = QuaternionLog(term2);

        // Calculate the tangent
        Quaternion tangent = new Quaternion(
            -0.25f * (log1.x + log2.x),
            -0.25f * (log1.y + log2.y),
            -0.25f * (log1.z + log2.z),
            -0.25f * (log1.w + log2.w)
        );

        // Apply the tangent to the current quaternion
        return current * QuaternionExp(tangent);
    }

    // Logarithm of a unit quaternion
    private Quaternion QuaternionLog(Quaternion q)
    {
        float vecMag = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
        // Atan2 gives the half-angle even when w is negative. The result is a pure quaternion (w =
        // 0) holding axis times half-angle.
        float angle = Mathf.Atan2(vecMag, q.w);

        // Near the identity the axis is undefined and angle / vecMag would divide by almost zero,
        // so a zero log is returned.
        if (vecMag < 0.0001f)
        {
            return new Quaternion(0, 0, 0, 0);
        }

        float scale = angle / vecMag;
        return new Quaternion(
            q.x * scale,
            q.y * scale,
            q.z * scale,
            0
        );
    }

    // Exponential of a pure quaternion
    private Quaternion QuaternionExp(Quaternion q)
    {
        float vecMag = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
        float sinc = Mathf.Sin(vecMag);

        // A zero vector maps back to the identity rotation. This avoids sinc / vecMag dividing by
        // almost zero.
        if (vecMag < 0.0001f)
        {
            return new Quaternion(0, 0, 0, 1);
        }

        float scale = sinc / vecMag;
        return new Quaternion(
            q.x * scale,
            q.y * scale,
            q.z * scale,
            Mathf.Cos(vecMag)
        );
    }

    // Squad interpolation between quaternions
    private Quaternion QuaternionSquad(Quaternion q0, Quaternion a, Quaternion b, Quaternion q1, float t)
    {
        float slerpT = t;
        // First interpolate between the current quaternions
        Quaternion slerpBetweenKeyframes = Quaternion.Slerp(q0, q1, slerpT);

        // Then interpolate between the tangent quaternions
        Quaternion slerpBetweenTangents = Quaternion.Slerp(a, b, slerpT);

        // Finally interpolate between these two results
        return Quaternion.Slerp(slerpBetweenKeyframes, slerpBetweenTangents, 2f * slerpT * (1f - slerpT));
    }

    // Get interpolated FOV
    private float GetInterpolatedFOV(int i0, int i1, int i2, int i3, float t)
    {
        // Cubic Hermite interpolation for FOV
        float fov0 = cameraPathPoints[i0].fieldOfView;
        float fov1 = cameraPathPoints[i1].fieldOfView;
        float fov2 = cameraPathPoints[i2].fieldOfView;
        float fov3 = cameraPathPoints[i3].fieldOfView;

        // Tangents
        float m0 = (fov2 - fov0) * 0.5f;
        float m1 = (fov3 - fov1) * 0.5f;

        float t2 = t * t;
        float t3 = t2 * t;

        // Hermite basis functions
        float h00 = 2 * t3 - 3 * t2 + 1;
        float h10 = t3 - 2 * t2 + t;
        float h01 = -2 * t3 + 3 * t2;
        float h11 = t3 - t2;

        // This is a Catmull-Rom style Hermite curve: fov1 at t=0 and fov2 at t=1. Example: FOVs
        // 60, 60, 90, 90 at t=0.5 give m0 = m1 = 15 and a result of 30 + 1.875 + 45 - 1.875 = 75.
        return h00 * fov1 + h10 * m0 + h01 * fov2 + h11 * m1;
    }

    private void CreatePointVisualizer(CameraPathPoint point, int index)
    {
        // Create point marker
        GameObject marker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        marker.name = $"CameraPoint_{index}";
        marker.transform.position = point.position;
        marker.transform.localScale = Vector3.one * 0.2f;

        // Create direction indicator (small arrow)
        GameObject direction = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        direction.transform.localScale = new Vector3(0.1f, 0.2f, 0.1f);
        // The parent setter keeps the world transform, so the scale set above stays 0.1x0.2x0.1 in
        // world space. The local offset of 0.2 inside the 0.2-scaled sphere is 0.04 world units.
        direction.transform.parent = marker.transform;
        direction.transform.localPosition = Vector3.forward * 0.2f;
        // The cylinder's long axis is its Y axis, so it is tilted 90° on X to point along the
        // recorded rotation's forward.
        direction.transform.rotation = point.rotation * Quaternion.Euler(90, 0, 0);

        // Set colors
        Renderer renderer = marker.GetComponent<Renderer>();
        renderer.material = new Material(Shader.Find("Sprites/Default"));
        renderer.material.color = pointColor;

        // No colliders
        UnityEngine.Object.Destroy(marker.GetComponent<Collider>());
        UnityEngine.Object.Destroy(direction.GetComponent<Collider>());

        pointVisualizers.Add(marker);
    }

    private void UpdatePathVisualization()
    {
        // Create or get line renderer
        LineRenderer lineRenderer;
        if (pathVisualization == null)
        {
            pathVisualization = new GameObject("CameraPathVisualization");
            lineRenderer = pathVisualization.AddComponent<LineRenderer>();
            lineRenderer.startWidth = 0.05f;
            lineRenderer.endWidth = 0.05f;
            lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
            lineRenderer.material.color = pathColor;
        }
        else
        {
            lineRenderer = pathVisualization.GetComponent<LineRenderer>();
        }

        // Need at least 2 points to visualize the path
        if (cameraPathPoints.Count < 2)
        {
            lineRenderer.positionCount = 0;
            return;
        }

        // Calculate total points based on smoothness
        int totalVisualizationPoints = cameraPathPoints.Count * pathSmoothness;
        // The extra sample closes the line. Example: 3 points at smoothness 10 give 31 positions.
        lineRenderer.positionCount = totalVisualizationPoints + 1;

        // Generate path visualization with Catmull-Rom spline
        for (int i = 0; i <= totalVisualizationPoints; i++)
        {
            // Calculate segment and progress
            float exactSegment = (float)i / totalVisualizationPoints * cameraPathPoints.Count;
            int segment = Mathf.FloorToInt(exactSegment) % cameraPathPoints.Count;
            float segmentProgress = exactSegment - Mathf.FloorToInt(exactSegment);

            // Handle segment end
            if (!loopPath && segment >= cameraPathPoints.Count - 1)
            {
                lineRenderer.SetPosition(i, cameraPathPoints[cameraPathPoints.Count - 1].position);
                continue;
            }

            // Calculate control point indices with wrapping
            int i0 = (segment - 1 + cameraPathPoints.Count) % cameraPathPoints.Count;
            int i1 = segment;
            int i2 = (segment + 1) % cameraPathPoints.Count;
            int i3 = (segment + 2) % cameraPathPoints.Count;

            // Adjust for non-loop paths
            if (!loopPath)
            {
                if (segment == 0 && i0 != 0)
                {
                    // Virtual point outside the path to make start behave smoothly
                    i0 = -1; // Special case for virtual point
                }

                if (segment == cameraPathPoints.Count - 2 && i3 == 0)
                {
                    // Virtual point outside the path for smooth end
                    i3 = -1; // Special case for virtual point
                }
            }

            // Calculate position at this point along the curve
            Vector3 position;
            if (i0 == -1)
            {
                // The virtual start mirrors point 1 through point 0. Example: points (0,0,0) and
                // (3,0,0) give (-3,0,0).
                Vector3 virtualStart =
                    cameraPathPoints[0].position - (cameraPathPoints[1].position - cameraPathPoints[0].position);
                position = CatmullRomPosition(virtualStart, cameraPathPoints[i1].position,
                    cameraPathPoints[i2].position,
                    i3 == -1
                        ? cameraPathPoints[i2].position + (cameraPathPoints[i2].position - cameraPathPoints[i1].position)
                        : cameraPathPoints[i3].position, segmentProgress);
            }
            else if (i3 == -1)
            {
                // The virtual end mirrors the second-to-last point through the last, so the line
                // leaves its end along a straight tangent.
                Vector3 virtualEnd = cameraPathPoints[cameraPathPoints.Count - 1].position +
                                     (cameraPathPoints[cameraPathPoints.Count - 1].position -
                                      cameraPathPoints[cameraPathPoints.Count - 2].position);
                position = CatmullRomPosition(cameraPathPoints[i0].position, cameraPathPoints[i1].position,
                    cameraPathPoints[i2].position, virtualEnd, segmentProgress);
            }
            else
            {
                position = CatmullRomPosition(cameraPathPoints[i0].position, cameraPathPoints[i1].position,
                    cameraPathPoints[i2].position, cameraPathPoints[i3].position, segmentProgress);
            }

            lineRenderer.SetPosition(i, position);
        }

        // Remove extra point if not looping
        if (!loopPath && totalVisualizationPoints > 0)
        {
            lineRenderer.positionCount--;
        }
    }

    // Calculate position using Catmull-Rom spline
    private Vector3 CatmullRomPosition(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        // At t=0 this returns p1 and at t=1 it returns p2, so the curve passes through every
        // recorded point. p0 and p3 only shape the tangents.
        return 0.5f * ((2 * p1) +
                       (-p0 + p2) * t +
                       (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 +
                       (-p0 + 3 * p1 - 3 * p2 + p3) * t3);
    }

    // Smooth rotation interpolation with dot product check
    private Quaternion SmoothRotation(Quaternion from, Quaternion to, float t)
    {
        // Check for shortest path around sphere
        if (Quaternion.Dot(from, to) < 0)
        {
            to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
        }

        // Use Slerp for stable interpolation
        return Quaternion.Slerp(from, to, t);
    }

    private void ClearCameraPoints()
    {
        cameraPathPoints.Clear();
        totalPathLength = 0f;

        // Clear point visualizers
        foreach (var visualizer in pointVisualizers)
        {
            Destroy(visualizer);
        }

        pointVisualizers.Clear();

        // Clear path visualization
        if (pathVisualization != null)
        {
            LineRenderer lineRenderer = pathVisualization.GetComponent<LineRenderer>();
            lineRenderer.positionCount = 0;
        }

        Debug.Log("Camera points cleared");
    }

    // Load points from the selected scriptable object
    public void LoadFromScriptableObject()
    {
        // An empty asset is refused, so saving zero points stores a list that this method then
        // won't load.
        if (cameraPathSO == null || cameraPathSO.PointCount == 0)
        {
            Debug.Log("No camera path scriptable object assigned or it's empty");
            return;
        }

        // Clear existing points and visualizations
        ClearCameraPoints();

        // Update path visualization settings to match the scriptable object
        pathColor = cameraPathSO.pathColor;
        pointColor = cameraPathSO.pointColor;
        loopPath = cameraPathSO.loopPath;

        // Copy points from scriptable object
        foreach (CameraPointData pointData in cameraPathSO.GetPoints())
        {
            CameraPathPoint newPoint = new CameraPathPoint(
                pointData.position,
                pointData.rotation,
                pointData.fieldOfView
            );

            cameraPathPoints.Add(newPoint);

            // Create visualization if not in path-following mode
            if (!followingPath)
            {
                CreatePointVisualizer(newPoint, cameraPathPoints.Count - 1);
            }
        }

        if (!followingPath)
        {
            UpdatePathVisualization();
        }

        // Calculate path lengths
        CalculatePathLengths();

        Debug.Log($"Loaded {cameraPathPoints.Count} points from camera path scriptable object");
    }

    private IEnumerator RenderCameraPathToImageSequence()
    {
        // Validation
        if (cameraPathPoints.Count < 2)
        {
            Debug.Log("Cannot render animation: Not enough camera points");
            yield break;
        }

        // Determine save path with timestamp
        string savePath = animationSavePath;
        if (string.IsNullOrEmpty(savePath))
        {
            string timestamp = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            string defaultDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                "Bridezo");
            if (!Directory.Exists(defaultDir))
            {
                Directory.CreateDirectory(defaultDir);
            }

            savePath = Path.Combine(defaultDir, $"BridezoRecording_{timestamp}");
            Debug.Log($"Using Pictures/Bridezo folder as default animation save path: {savePath}");
        }

        Directory.CreateDirectory(savePath);

        // Calculate total frames needed
        float totalDuration = totalPathLength / pathSpeed;
        float frameInterval = 1f / frameRate;
        int totalFrames = Mathf.CeilToInt(totalDuration * frameRate);

        Debug.Log($"Starting animation render: {totalFrames} frames at {frameRate} FPS");
        Debug.Log($"Estimated duration: {totalDuration:F2} seconds");

        // Set flag if we are actually rendering
        isRenderingAnimation = true;

        // Store current state
        float previousProgress = followingPath ? pathProgress : 0f;
        bool wasFollowingPath = followingPath;
        bool wasInControl = inControl;

        // Start from beginning of path
        if (!followingPath)
        {
            followingPath = true;
            inControl = false;
            ResetPathNavigation();
            SetVisualizationsVisible(false);
        }

        // Force looping off to ensure we stop at the end
        bool originalLoopSetting = loopPath;
        loopPath = false;

        // Always start from the beginning of the path
        pathProgress = 0f;

        // Create variables to track rendering
        int frameCounter = 0;
        float renderStartTime = Time.realtimeSinceStartup;
        float nextFrameTime = 0f;
        float originalTimeScale = Time.timeScale;

        // Force time to be stable
        Time.timeScale = 1f;

        // Initialize first position
        if (cameraPathPoints.Count > 0)
        {
            playerCameraObject.transform.position = cameraPathPoints[0].position;
            playerCameraObject.transform.rotation = cameraPathPoints[0].rotation;
            playerCamera.fieldOfView = cameraPathPoints[0].fieldOfView;
        }

        // Capture first frame
        string firstFramePath = Path.Combine(savePath, $"frame_{frameCounter:D6}.png");
        CaptureFrameToFile(firstFramePath, screenshotMaterial);
        frameCounter++;
        nextFrameTime += frameInterval;

        // Main rendering loop - continues until pathProgress reaches 1.0
        while (followingPath && pathProgress < 1f)
        {
            // Check if it's time to capture a frame
            if (Time.realtimeSinceStartup - renderStartTime >= nextFrameTime)
            {
                nextFrameTime += frameInterval;

                // Move camera one frame forward by the fixed timestep
                FollowPathSingleFrame(frameInterval);

                // Capture the frame
                string framePath = Path.Combine(savePath, $"frame_{frameCounter:D6}.png");
                CaptureFrameToFile(framePath, screenshotMaterial);
                frameCounter++;

                // Progress logging
                if (frameCounter % 24 == 0)
                {
                    float progressPercent = pathProgress * 100f;
                    Debug.Log(
                        $"Rendering progress: {progressPercent:F1}% (Frame {frameCounter})");
                }
            }

            // Yield to let rest of the engine run
            yield return null;
        }

        // If we have reached the end, capture the final frame
        if (pathProgress >= 1f)
        {
            // FollowPathSingleFrame has already snapped the camera to the last point, so this
            // frame shows the path's exact end.
            string finalFramePath = Path.Combine(savePath, $"frame_{frameCounter:D6}.png");
            CaptureFrameToFile(finalFramePath, screenshotMaterial);
            frameCounter++;
        }

        // Restore original state
        loopPath = originalLoopSetting;
        Time.timeScale = originalTimeScale;

        // The path's previous owner gets its state back. Playback that was already running resumes
        // from where it was before the render.
        if (!wasFollowingPath)
        {
            followingPath = false;
            inControl = wasInControl;
            SetVisualizationsVisible(true);
        }
        else
        {
            pathProgress = previousProgress;
        }

        // Final stats
        float renderTime = Time.realtimeSinceStartup - renderStartTime;
        isRenderingAnimation = false;

        Debug.Log(
            $"Animation rendering complete: {frameCounter} frames in {renderTime:F2} seconds");
        Debug.Log($"Output saved to: {savePath}");
    }

    /// <summary>
    /// This mirrors FollowPath for an open path, but it takes an explicit time step and always
    /// clamps at the end.
    /// </summary>
    private void FollowPathSingleFrame(float deltaTime)
    {
        if (cameraPathPoints.Count < 2) return;

        // Calculate distance precisely
        float pathDistance = pathSpeed * deltaTime;

        // Calculate exactly how much progress to add
        pathProgress += pathDistance / totalPathLength;

        // Check if we've exceeded the total path length and clamp it to exactly 1.0
        if (pathProgress >= 1f)
        {
            pathProgress = 1f;

            // Set to final position
            int lastIndex = cameraPathPoints.Count - 1;
            playerCameraObject.transform.position = cameraPathPoints[lastIndex].position;
            playerCameraObject.transform.rotation = cameraPathPoints[lastIndex].rotation;
            playerCamera.fieldOfView = cameraPathPoints[lastIndex].fieldOfView;
            return;
        }

        // Find the current segment based on progress
        float exactSegment = pathProgress * cameraPathPoints.Count;
        int segment = Mathf.FloorToInt(exactSegment);
        float segmentProgress = exactSegment - segment;

        // Calculate surrounding point indices
        int i0 = segment - 1;
        int i1 = segment;
        int i2 = segment + 1;
        int i3 = segment + 2;

        // No wrapping since we're not looping for rendering
        i0 = Mathf.Clamp(i0, 0, cameraPathPoints.Count - 1);
        i1 = Mathf.Clamp(i1, 0, cameraPathPoints.Count - 1);
        i2 = Mathf.Clamp(i2, 0, cameraPathPoints.Count - 1);
        i3 = Mathf.Clamp(i3, 0, cameraPathPoints.Count - 1);

        // Calculate positions using Catmull-Rom spline
        Vector3 p0 = cameraPathPoints[i0].position;
        Vector3 p1 = cameraPathPoints[i1].position;
        Vector3 p2 = cameraPathPoints[i2].position;
        Vector3 p3 = cameraPathPoints[i3].position;

        segmentProgress = easingCurve.Evaluate(segmentProgress);

        // Calculate interpolated position
        Vector3 position = CatmullRomPosition(p0, p1, p2, p3, segmentProgress);

        // Rotation and FOV
        Quaternion rotation = GetInterpolatedRotation(i0, i1, i2, i3, segmentProgress);
        float fov = GetInterpolatedFOV(i0, i1, i2, i3, segmentProgress);

        // Apply to camera
        playerCameraObject.transform.position = position;
        playerCameraObject.transform.rotation = rotation;
        playerCamera.fieldOfView = fov;

        if (playerColliderObject != null)
        {
            playerColliderObject.transform.position = position + colliderOffset;
        }
    }

    private void CaptureFrameToFile(string filePath, Material material = null)
    {
        // Capture the whole screen when the hands are visible
        if (canSeeHands)
        {
            ScreenCapture.CaptureScreenshot(filePath, 0);
            return;
        }

        if (GlobalLogicData.Instance == null || GlobalLogicData.Instance.screenTexture == null)
        {
            Debug.Log("Screen texture is null or not accessible");
            return;
        }

        try
        {
            // Get current render texture
            RenderTexture sourceRT = (RenderTexture)GlobalLogicData.Instance.screenTexture.texture;

            // Create temporary render texture
            RenderTexture tempRT = RenderTexture.GetTemporary(sourceRT.width, sourceRT.height);

            // Apply material effect if provided, otherwise use direct copy
            if (material != null)
            {
                Graphics.Blit(sourceRT, tempRT, material);
            }
            else
            {
                Graphics.Blit(sourceRT, tempRT);
            }

            // Save to file
            RenderTexture.active = tempRT;
            Texture2D screenshot = new Texture2D(tempRT.width, tempRT.height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, tempRT.width, tempRT.height), 0, 0);
            screenshot.Apply();
            RenderTexture.active = null;

            byte[] bytes = screenshot.EncodeToPNG();
            File.WriteAllBytes(filePath, bytes);

            // Clean up
            Destroy(screenshot);
            RenderTexture.ReleaseTemporary(tempRT);
        }
        catch (Exception e)
        {
            Debug.Log($"Error capturing frame: {e.Message}");
        }
    }

    // Save points to the selected scriptable object
    public void SaveToScriptableObject()
    {
        if (cameraPathSO == null)
        {
            Debug.Log("No camera path scriptable object assigned");
            return;
        }

        // Convert camera path points to point data
        List<CameraPointData> pointsData = new List<CameraPointData>();

        foreach (var point in cameraPathPoints)
        {
            CameraPointData pointData = new CameraPointData(
                point.position,
                point.rotation,
                point.fieldOfView
            );

            pointsData.Add(pointData);
        }

        // Update the scriptable object
        cameraPathSO.SetPoints(pointsData);

        // Also update path visualization settings
        cameraPathSO.pathColor = pathColor;
        cameraPathSO.pointColor = pointColor;
        cameraPathSO.loopPath = loopPath;

        Debug.Log($"Saved {cameraPathPoints.Count} points to camera path scriptable object");
    }

    // Public accessors for external control
    public bool IsFollowingPath => followingPath;
    public bool IsIsometric => isIsometricMode;
    public int PointCount => cameraPathPoints.Count;
    public float TotalPathLength => totalPathLength;
    public bool IsLooping => loopPath;
}
