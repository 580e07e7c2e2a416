using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

/// <summary>
/// A singleton that persists across scenes and owns the input actions. It is created on first
/// access if the scene has none.
/// </summary>
public class InputManager : MonoBehaviour
{
    private static InputManager _instance;
    private InputDevice lastDevice;

    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("InputManager");
                    // AddComponent runs Awake and OnEnable right away, which registers this
                    // instance and builds and enables Input.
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
        // Handled events are skipped, so IsGamepad follows the last device whose input was left
        // unhandled.
        if(!eventPtr.handled && device != null)
        {
            lastDevice = device;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            InitializeInputs();
        }
        else if (_instance != this)
        {
            // A duplicate never creates Input, and its OnDestroy leaves the shared instance alone.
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
            // Passing true clears existing overrides first, so the saved set replaces them instead
            // of merging.
            Input.LoadBindingOverridesFromJson(rebinds, true);
        }
    }

    public void SaveRebinds()
    {
        // Only binding overrides are saved, not the full bindings.
        string rebinds = Input.SaveBindingOverridesAsJson();
        PlayerPrefs.SetString("InputBindings", rebinds);
    }

    public void ResetToDefaults()
    {
        Input.RemoveAllBindingOverrides();
        PlayerPrefs.DeleteKey("InputBindings");
    }
}
