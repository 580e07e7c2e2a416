/*
 * Provides in-game developer tools from one scene singleton: a noclip free-fly camera, time-scale
 * controls, a photo-mode toggle, a debug teleport zone, a teleport-point and scene-list overlay,
 * numbered-screenshot recording and a speed-adjuster log. Update runs every frame, drives the
 * noclip camera while noClipMode is set and reads the V, Tab and F9 keys. EnableNoClip spawns the
 * camera object through NoClipFirst and hides the player and the main camera mover. NoClipUpdate
 * then moves that object each frame until DisableNoClip restores them and destroys it. Teleport
 * mode relies on InitTeleportMode running first to load the points asset, pick the active scene's
 * entry and build the overlay canvas.
 */
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using System.Runtime.CompilerServices;

public class DebugGame : MonoBehaviour
{
    /// <summary>
    /// Degrees of turn per unit of raw mouse axis in RotateCamera.
    /// </summary>
    [SerializeField] private float mouseSensitivity;
    [SerializeField] private GameObject noClipPrefab;
    /// <summary>
    /// Assigned as the noclip camera's target texture, so the noclip view renders into this texture
    /// rather than straight to the screen.
    /// </summary>
    [SerializeField] private RenderTexture screenTex;
    [SerializeField] private GameObject DebugCanvasPrefab;
    [SerializeField] private GameObject TeleportCanvasPrefab;
    [SerializeField] private GameObject teleportZonePrefab;
    [SerializeField] private bool techDemoLoad;
    [SerializeField] private bool autoTeleport;


    /// <summary>
    /// When false the V key does nothing, but ToggleNoClip can still be called directly.
    /// </summary>
    public bool enableNoclipBind;
    private Vector3 savedPosition;
    private bool noClipMode;
    private bool hasBeenActivated;
    private GameObject noClipObject;
    private float _targetVerticalAngle;
    private const string xAxis = "Mouse X";
    private const string yAxis = "Mouse Y";
    private GameObject spawnedTeleportZone;


    /// <summary>
    /// noclipCam is not cleared when noclip ends, so this check is what makes callers get null
    /// instead of the camera of the destroyed object.
    /// </summary>
    public Camera NoclipCamera
    {
        get
        {
            if (noClipMode == false)
            {
                return null;
            }
            return noclipCam;
        }
    }


    [SerializeField] private List<GameObject> techdemoObjToLoad;
    private Camera noclipCam;


    [Header("Smoothcam")]
    public bool smoothCam;
    public Vector3 currentSmoothCamVelocity;

    private bool teleportMode;
    private TextMeshProUGUI teleportText;
    private TextMeshProUGUI sceneText;
    private GameObject teleportCanvasObj;
    private DebugTeleportPoints teleportPoints;
    private SceneTeleportPoints currentSceneTeleportPoints;
    private int index;
    public static bool isDebug;
    private GameObject debugCanvas;

    private static DebugGame _instance;

    private Quaternion initialRotationOffset;
    private bool updateDir;
    private Vector3 camForward;


    public static DebugGame Instance => _instance;

    private Vector3 cameraPos = Vector3.zero;
    private Vector3 cameraForawrd = Vector3.zero;
    private Vector2 rotation = Vector2.zero;
    private float rotationLimit = 88f;
    /// <summary>
    /// Changed by the scroll wheel during noclip and reset to 1 in DisableNoClip.
    /// </summary>
    private float noclipSpeedMultiplier = 1;
    private bool hasLoadedTechDemo;
    private bool hidesHands;
    private bool hideUi;
    private bool showHidden;
    public float tabSpeed = 10f;
    public float smoothFactor = 0.1f;

    /// <summary>
    /// Set while TeleportZoneFix runs so that HandleTeleportZone returns early.
    /// </summary>
    private bool tpzonecooldown;
    private GameSpeeds currentGameSpeed = GameSpeeds.X1;

    /// <summary>
    /// The first DebugGame to wake becomes the instance; any later one logs every DebugGame in the
    /// scene and stays active without replacing it.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("MORE THAN ONE DebugGame IN THE SCENE");
            foreach (UnityEngine.Object item in FindObjectsOfType(typeof(DebugGame)))
                Debug.LogError(item.name + " Has DebugGame", item);
            return;
        }

        _instance = this;
    }

    private KeyCode[] startCode = new[]
    {
        KeyCode.D,
        KeyCode.E,
        KeyCode.B,
        KeyCode.U,
        KeyCode.G
    };


    /// <summary>
    /// Clears isDebug, flies the noclip camera while noclip is on, and reads the debug keys: V
    /// toggles noclip when the bind is enabled, Tab toggles the time scale between 1 and tabSpeed
    /// (both ignored while the console is open, where they are typed), F9 toggles photo mode.
    /// </summary>
    private void Update()
    {
        // isDebug is a per-frame flag; a value set elsewhere holds only until this component's
        // next Update.
        isDebug = false;
        if (noClipMode)
        {
            NoClipUpdate();
        }
        if (enableNoclipBind && Input.GetKeyDown(KeyCode.V) && !DeveloperConsole.instance.GetIsOpen)
        {
            ToggleNoClip();
        }
        if (Input.GetKeyDown(KeyCode.Tab) && !DeveloperConsole.instance.GetIsOpen)
        {
            // Any scale other than exactly 1, such as 0.5 set by ChangeGameSpeed, goes back to 1
            // rather than to tabSpeed.
            Time.timeScale = Time.timeScale == 1 ? tabSpeed : 1;
        }
        // F9 is read even while the console is open; cameraModeScript must be assigned in the
        // inspector.
        if (Input.GetKeyDown(KeyCode.F9))
        {
            inCameraMode = !inCameraMode;
            if (inCameraMode)
            {
                cameraModeScript.Initialize(Camera.main);
            }
            else
            {
                cameraModeScript.Cleanup();
            }
        }
    }

    /// <summary>
    /// Steps one enum value per call because the values are consecutive integers: from X1 (4) an
    /// increase gives X2 (5) and a time scale of 2. Increases stop at X5 and decreases stop at
    /// X0_10.
    /// </summary>
    private void ChangeGameSpeed(bool increase)
    {
        if (increase && currentGameSpeed != GameSpeeds.X5)
        {
            currentGameSpeed += 1;
        }
        if (!increase && currentGameSpeed != GameSpeeds.X0_10)
        {
            currentGameSpeed -= 1;
        }
        switch (currentGameSpeed)
        {
            case GameSpeeds.X0_10:
                Time.timeScale = .1f;
                break;
            case GameSpeeds.X0_25:
                Time.timeScale = .25f;
                break;
            case GameSpeeds.X0_50:
                Time.timeScale = .50f;
                break;
            case GameSpeeds.X0_75:
                Time.timeScale = .75f;
                break;
            case GameSpeeds.X1:
                Time.timeScale = 1;
                break;
            case GameSpeeds.X2:
                Time.timeScale = 2;
                break;
            case GameSpeeds.X3:
                Time.timeScale = 3;
                break;
            case GameSpeeds.X4:
                Time.timeScale = 4;
                break;
            case GameSpeeds.X5:
                Time.timeScale = 5;
                break;
            case GameSpeeds.X6:
                Time.timeScale = 6;
                break;
        }
        ErrorLog.Log($"gamespeed: x{Time.timeScale}", false);

    }

    private void NoClipUpdate()
    {
        // Leaves noclip with the player kept where it was; Destroy takes effect at the end of the
        // frame, so the movement below still runs on the object this frame.
        if (Input.GetKeyDown(KeyCode.B))
        {
            DisableNoClip(true);
        }
        // Later checks win, so Shift with Alt gives 50 and Ctrl overrides both with 0.5.
        float movementSpeed = 5;
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            movementSpeed = 500;
        }
        if (Input.GetKey(KeyCode.LeftShift))
        {
            movementSpeed = 50;
        }
        if (Input.GetKey(KeyCode.LeftControl))
        {
            movementSpeed = .5f;
        }
        // When both keys of a pair are held the later check wins: S over W, A over D and E over Q.
        float forward = 0;
        if (Input.GetKey(KeyCode.W))
        {
            forward = 1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            forward = -1;
        }
        float right = 0;
        if (Input.GetKey(KeyCode.D))
        {
            right = 1;
        }
        if (Input.GetKey(KeyCode.A))
        {
            right = -1;
        }
        float up = 0;
        if (Input.GetKey(KeyCode.Q))
        {
            up = -1;
        }
        if (Input.GetKey(KeyCode.E))
        {
            up = 1;
        }
        // The multiplier accumulates across frames and is not clamped itself; only the final speed
        // is. Base 5 with a multiplier of 3 gives 15, while Alt gives 1500 and is clamped to 1000.
        noclipSpeedMultiplier += Input.mouseScrollDelta.y * 0.1f;
        movementSpeed *= noclipSpeedMultiplier;
        movementSpeed = Mathf.Clamp(movementSpeed, 0.05f, 1000f);
        RotateCamera();
        // Moves along the object's own axes with scaled deltaTime, so the Tab time scale also
        // speeds up flying.
        noClipObject.transform.position += noClipObject.transform.right * right * movementSpeed * Time.deltaTime +
                                           noClipObject.transform.up * up * movementSpeed * Time.deltaTime +
                                           noClipObject.transform.forward * forward * movementSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Look direction kept between frames; EnableNoClip seeds it with the player camera's forward.
    /// </summary>
    private Vector3 PlanarDirection = Vector3.forward;
    private int cullingMask = -1;

    /// <summary>
    /// Yaws PlanarDirection about world up, then pitches it about Cross(up, forward), which is the
    /// object's horizontal right axis; mouse up gives a negative angle there and tilts the view up.
    /// Rebuilding the rotation with LookRotation and zeroing z keeps the camera free of roll.
    /// </summary>
    private void RotateCamera()
    {
        float second = Input.GetAxisRaw(yAxis);
        float first = Input.GetAxisRaw(xAxis);
        Vector3 third = Vector3.Cross(Vector3.up, noClipObject.transform.forward);
        PlanarDirection = Quaternion.AngleAxis(first * mouseSensitivity, Vector3.up) * PlanarDirection;
        PlanarDirection = Quaternion.AngleAxis(-second * mouseSensitivity, third) * PlanarDirection;
        Vector3 eulerAngles =
            Quaternion.LookRotation(PlanarDirection, Vector3.up).eulerAngles;
        eulerAngles.z = 0;
        Quaternion normalizedRotation = Quaternion.Euler(eulerAngles);
        noClipObject.transform.rotation = normalizedRotation;
    }

    /// <summary>
    /// Returns the new state: true when noclip was just enabled.
    /// </summary>
    public bool ToggleNoClip()
    {
        if (noClipMode == true)
        {
            DisableNoClip();
            return false;
        }
        EnableNoClip();
        return true;
    }

    /// <summary>
    /// The first call spawns the zone at the origin and moves it into the first loaded scene whose
    /// name contains "gameplay" in any letter case; without such a scene it registers a scene-load
    /// action that destroys the zone. Later calls reactivate an inactive zone, or return if it is
    /// already active, so only the spawn and reactivate paths teleport the player.
    /// </summary>
    private void HandleTeleportZone()
    {
        if (tpzonecooldown)
            return;
        if (spawnedTeleportZone == null)
        {
            spawnedTeleportZone =
                Instantiate(teleportZonePrefab, Vector3.zero, teleportZonePrefab.transform.rotation);
            string activeSceneName = "";
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.name.ToLower().Contains("gameplay"))
                {
                    activeSceneName = scene.name;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(activeSceneName))
            {
                SceneManager.MoveGameObjectToScene(spawnedTeleportZone, SceneManager.GetSceneByName(activeSceneName));
            }
            else
            {
                SceneController.AddSceneLoadAction(new OnSceneLoadAction("", () =>
                {
                    Destroy(spawnedTeleportZone);
                }));
            }
        }
        else
        {
            if (!spawnedTeleportZone.activeSelf)
            {
                spawnedTeleportZone.SetActive(true);
            }
            else
            {
                return;
            }
        }
        StartCoroutine(TeleportZoneFix());
    }


    /// <summary>
    /// Stores the player's position and camera forward on the zone's TeleportPlayerAction, then
    /// teleports the player to the zone's first child, which the prefab must have. Everything
    /// before the yield runs inside StartCoroutine, so the cooldown flag is set and cleared within
    /// that one call.
    /// </summary>
    private IEnumerator TeleportZoneFix()
    {
        tpzonecooldown = true;
        var tm = spawnedTeleportZone.GetComponent<TeleportPlayerAction>();
        if (tm != null)
        {
            tm.teleportVector = PlayerController.Instance.transform.position;
            tm.forward = MainCameraMover.instance.transform.forward;
        }

        var point = spawnedTeleportZone.transform.GetChild(0);
        PlayerController.Instance.TeleportToPointInstant(point.position, point.forward);
        PlayerController.Instance.Gravity = new Vector3(0, -32, 0);
        tpzonecooldown = false;
        yield return null;
    }
    private bool isRecording = false;
    private string currentRecordingFolder = "";
    private int frameCount = 0;

    #region recording

    /// <summary>
    /// Creates a new folder under the user's Pictures directory, named from the current time to the
    /// second; frame numbering restarts at 0 for each recording.
    /// </summary>
    private void StartRecording()
    {
        isRecording = true;
        frameCount = 0;
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        string basePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures), "Bridezo");
        if (!Directory.Exists(basePath))
        {
            Directory.CreateDirectory(basePath);
        }
        currentRecordingFolder = Path.Combine(basePath, "BridezoRecording_" + timestamp);
        Directory.CreateDirectory(currentRecordingFolder);
        Debug.Log("Recording started: " + currentRecordingFolder);
    }

    private void StopRecording()
    {
        isRecording = false;
        Debug.Log("Recording stopped. " + frameCount + " frames captured to: " + currentRecordingFolder);
        frameCount = 0;
    }

    /// <summary>
    /// File names are not zero-padded, so 10.png sorts before 2.png in a plain alphabetical
    /// listing.
    /// </summary>
    private void CaptureFrame()
    {
        string filename = frameCount.ToString() + ".png";
        string fullPath = Path.Combine(currentRecordingFolder, filename);

        ScreenCapture.CaptureScreenshot(fullPath);
        frameCount++;
    }

    #endregion
    /// <summary>
    /// Shows the canvas while isDebug is set, creating it once and reusing it afterwards; hideUi
    /// only blocks showing, so an already visible canvas stays up until isDebug is false.
    /// </summary>
    private void ToggleCanvas()
    {
        if (DebugCanvasPrefab == null)
            return;
        if (isDebug == true)
        {
            if (hideUi) return;
            if (debugCanvas!= null)
            {
                debugCanvas.SetActive(true);
                return;
            }
            debugCanvas = Instantiate(DebugCanvasPrefab);
            return;
        }
        if (debugCanvas != null)
        {
            debugCanvas.SetActive(false);
        }
    }

    public void ToggleHands()
    {
        hidesHands = !hidesHands;
        GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(hidesHands, 0.5f);
    }

    /// <summary>
    /// InitTeleportMode runs first so the canvas and this scene's points exist before the flag
    /// flips. With no points for the scene the canvas is shown but its text is left as it was.
    /// </summary>
    public void ToggleTeleportMode()
    {
        InitTeleportMode();
        teleportMode = !teleportMode;




        if (teleportMode)
        {
            if(teleportCanvasObj!= null)
            {
                if (!teleportCanvasObj.activeSelf)
                {
                    teleportCanvasObj.SetActive(true);
                }
                
            }
            if (currentSceneTeleportPoints == null || currentSceneTeleportPoints.teleportPoints == null || currentSceneTeleportPoints.teleportPoints.Count == 0)
            {
                return;
            }

            teleportCanvasObj.SetActive(true);
            teleportText.text = "TELEPORT POINTS: ";
            for (int i = 0; i < currentSceneTeleportPoints.teleportPoints.Count; i++)
            {
                // Labels follow the number row: points 1 to 9 get keys 1 to 9 and the tenth gets
                // 0, while an eleventh would read 11.
                int val = i == 9 ? 0 : i + 1;
                teleportText.text +=
                    "\n" + val + ": " + currentSceneTeleportPoints.teleportPoints[i].name.ToUpper();
            }
            return;
        }
        

        if (teleportCanvasObj == null)
        {
            return;
        }

        if (teleportText != null)
        {
            teleportText.text = "";
        }
        teleportCanvasObj.SetActive(false);
    }

    /// <summary>
    /// Loads the points asset and builds the canvas only once. The scene entry is looked up only
    /// while it is null, against the active scene's name, so a found entry is kept after a scene
    /// change and a miss is retried on the next call.
    /// </summary>
    private void InitTeleportMode()
    {
        if (teleportPoints == null)
        {
            teleportPoints = Resources.Load<DebugTeleportPoints>("DebugTeleportPoints");
            if (teleportPoints == null)
            {
                Debug.LogWarning(
                    "DebugTeleportPoints asset not found. Create one in 'Resources' folder.");
                return;
            }
        }

        if (teleportPoints != null && currentSceneTeleportPoints == null)
        {
            Scene currentScene = SceneManager.GetActiveScene();
            int fundIndex = teleportPoints.teleportPoints.FindIndex(p => p.sceneName == currentScene.name);
            if (fundIndex < 0)
            {
                currentSceneTeleportPoints = null;
            }
            else
            {
                currentSceneTeleportPoints = teleportPoints.teleportPoints[fundIndex];
            }
        }
        if (teleportCanvasObj == null)
        {
            teleportCanvasObj = Instantiate(TeleportCanvasPrefab, transform);
            teleportText = teleportCanvasObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            sceneText = teleportCanvasObj.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            sceneText.text = "SCENES";
            // Starts at build index 1, so the scene at index 0 is not listed.
            for (int i = 1; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                string sceneName = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));
                sceneText.text += "\n S+"+ i + " " + sceneName.ToUpper();
            }
            // Without a text component on the first child the canvas is destroyed, and the next
            // call builds it again.
            if (teleportText == null)
            {
                Destroy(teleportCanvasObj);
            }
        }
    }



    /// <summary>
    /// Closes the overlay first; i indexes this scene's points list and must be within it.
    /// </summary>
    private void TeleportToPoint(int i)
    {
        if (teleportMode)
        {
            ToggleTeleportMode();
        }
        if (currentSceneTeleportPoints == null)
        {
            return;
        }
        PlayerController.Instance.TeleportToPointInstant(currentSceneTeleportPoints.teleportPoints[i].pos);
    }

    /// <summary>
    /// NoClipFirst must run before noClipObject is used, and the camera forward is read before the
    /// player object and camera mover are deactivated.
    /// </summary>
    private void EnableNoClip()
    {
        GrabsiumViewmodelController.Instance.DebugSwim(true);
        NoClipFirst();
        var camera = PlayerData.instace.playerCameraTransform;
        camForward = camera.forward;
        noClipMode = true;
        PlayerData.instace.Noclip = true;
        noClipObject.SetActive(true);
        noClipObject.transform.position = PlayerData.instace.playerCameraTransform.position;
        PlanarDirection = camForward;
        PlayerData.instace.playerTransform.gameObject.SetActive(false);
        MainCameraMover.instance.gameObject.SetActive(false);
        // Taken before RotateCamera first runs, so it is the inverse of the prefab's spawn
        // rotation.
        initialRotationOffset = Quaternion.Inverse(noClipObject.transform.rotation);
        updateDir = true;
    }

    /// <summary>
    /// Reactivates the player before moving it. Without returnToPlayer the player is placed 1.8
    /// units below the noclip camera and faces its direction; with it the player stays where noclip
    /// began.
    /// </summary>
    private void DisableNoClip(bool returnToPlayer = false)
    {
        GrabsiumViewmodelController.Instance.DebugSwim(false);
        PlayerData.instace.playerTransform.gameObject.SetActive(true);
        MainCameraMover.instance.gameObject.SetActive(true);
        if (returnToPlayer == false)
        {
            PlayerData.instace.playerController.TeleportToPointInstant(noClipObject.transform.position + new Vector3(0, -1.8f, 0));
            MainCameraMover.instance.SetCameraForward(noClipObject.transform.forward);
        }

        noClipMode = false;
        PlayerData.instace.Noclip = false;
        noclipSpeedMultiplier = 1;
        Destroy(noClipObject);
        
    }
    /// <summary>
    /// The noclip prefab must carry a Camera component.
    /// </summary>
    private void NoClipFirst()
    {
        noClipObject = Instantiate(noClipPrefab);
        noclipCam = noClipObject.GetComponent<Camera>();
        noclipCam.targetTexture = screenTex;

    }

    #region logSpeedMultiplier

    /// <summary>
    /// Reads PlayerSpeed's private static speedAdjusters field by name; if the field is renamed or
    /// its type changes, the cast gives null and only the fallback message is logged. Entries with
    /// a count of zero are skipped.
    /// </summary>
    public void LogSpeedAdjusterMultiplier()
    {
        ErrorLog.Log($"Total speed multiplier: {PlayerSpeed.speedMultiplier:F3}", true);

        // Use reflection to access the speedAdjusters dictionary
        var fieldInfo = typeof(PlayerSpeed).GetField("speedAdjusters",
            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        var speedAdjusters = fieldInfo?.GetValue(null) as System.Collections.Generic.Dictionary<string, (float Multiplier, int Count)>;

        if (speedAdjusters != null)
        {
            if (speedAdjusters.Count == 0)
            {
                ErrorLog.Log("No speed adjusters active", true);
                return;
            }

            foreach (var adjuster in speedAdjusters)
            {
                if (adjuster.Value.Count > 0)
                {
                    ErrorLog.Log($"Speed adjuster '{adjuster.Key}': {adjuster.Value.Multiplier:F3}x (count: {adjuster.Value.Count})", true);
                }
            }
        }
        else
        {
            ErrorLog.Log("Could not access speed adjusters data", true);
        }
    }

    #endregion

    [SerializeField] private CameraMode cameraModeScript;
    bool inCameraMode = false;

    /// <summary>
    /// Values are consecutive so that ChangeGameSpeed can step with += 1 and -= 1.
    /// </summary>
    private enum GameSpeeds
    {
        X0_10 = 0,
        X0_25 = 1,
        X0_50 = 2,
        X0_75 = 3,
        X1 = 4,
        X2 = 5,
        X3 = 6,
        X4 = 7,
        X5 = 8,
        X6 = 9,
    }
}
