/*
 * Keeps one persistent holder for the BridezoInput actions, creating it on demand if the scene has
 * none. It also records the device behind the latest unhandled input event. Key rebinds are stored
 * as JSON in PlayerPrefs: they are loaded when the actions are built and saved after each
 * RebindKey.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

public class InputManager : MonoBehaviour
{
    private static InputManager _instance;
    private InputDevice lastDevice;

    public static InputManager Instance
    {
        get
        {
            // An InputManager already in the scene is used first. Otherwise a new persistent
            // object is created; its Awake runs inside AddComponent and builds the actions.
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("InputManager");
                    _instance = go.AddComponent<InputManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    public BridezoInput Input { get; private set; }
    public bool IsGamepad => lastDevice is Gamepad;

    private void OnInputEvent(InputEventPtr eventPtr, InputDevice device)
    {
        if(!eventPtr.handled && device != null)
        {
            lastDevice = device;
        }
    }

    private void Awake()
    {
        // The first instance to wake keeps itself and builds the actions, and a later duplicate
        // destroys its own GameObject.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            InitializeInputs();
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void InitializeInputs()
    {
        Input = new BridezoInput();

        // Load any saved rebinds
        LoadRebinds();
    }

    private void OnEnable()
    { 
        // Awake runs before OnEnable, so the actions exist by now. On a duplicate, Input is still
        // null and the ?. skips it.
        Input?.Enable();
        InputSystem.onEvent += OnInputEvent;
    }

    private void OnDisable()
    {
        Input?.Disable();
        InputSystem.onEvent -= OnInputEvent;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            Input?.Dispose();
            _instance = null;
        }
    }

    public void LoadRebinds()
    {
        string rebinds = PlayerPrefs.GetString("InputBindings", "");
        if (!string.IsNullOrEmpty(rebinds))
        {
            // The true argument clears existing overrides before the saved ones are applied.
            Input.LoadBindingOverridesFromJson(rebinds, true);
        }
    }

    public void SaveRebinds()
    {
        string rebinds = Input.SaveBindingOverridesAsJson();
        PlayerPrefs.SetString("InputBindings", rebinds);
    }

    // A key chosen in the options menus (a KeyCode) goes on the matching keyboard-and-mouse binding
    // (Move's Up/Down/Left/Right parts are its bindings 1-4) as the Input System's path of that key.
    public void RebindKey(string control, int key)
    {
        KeyCode code = (KeyCode)key;
        string name = code.ToString().Replace("Alpha", "").Replace("Keypad", "Numpad").Replace("Control", "Ctrl").Replace("Return", "Enter");
        // For example, KeyCode.Alpha1 becomes "<Keyboard>/1", KeyCode.LeftControl becomes
        // "<Keyboard>/leftCtrl", KeyCode.Return becomes "<Keyboard>/enter", and KeyCode.Mouse1
        // indexes the array to "<Mouse>/rightButton".
        string path = code >= KeyCode.Mouse0 && code <= KeyCode.Mouse2 ? "<Mouse>/" + new[] { "leftButton", "rightButton", "middleButton" }[code - KeyCode.Mouse0]
            : "<Keyboard>/" + char.ToLowerInvariant(name[0]) + name.Substring(1);
        var (action, index) = control switch
        {
            "control_forward" => (Input.Player.Move, 1), "control_backwards" => (Input.Player.Move, 2),
            "control_left" => (Input.Player.Move, 3), "control_right" => (Input.Player.Move, 4),
            "control_crouch" => (Input.Player.Crouch, 0), "control_Interact" => (Input.Player.Interact, 0),
            "control_jump" => (Input.Player.Jump, 0), _ => (null, 0)
        };
        // An unrecognised control name leaves both the bindings and the saved data untouched.
        if (action == null) return;
        action.ApplyBindingOverride(index, path);
        SaveRebinds();
    }

    public void ResetToDefaults()
    {
        // Clears the overrides in memory and the saved copy, so a later LoadRebinds finds nothing
        // to load.
        Input.RemoveAllBindingOverrides();
        PlayerPrefs.DeleteKey("InputBindings");
    }
}
