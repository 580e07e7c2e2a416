/*
 * Watches player input and fires events assigned in the inspector, in one of two modes chosen by
 * useOldSystem. The old mode polls legacy Input for typed keys, mouse buttons and the scroll
 * wheel, then invokes OnInputDetected; with enableOnce it fires only once until ResetDetector. The
 * new mode reads actions from InputManager's Player map. Each enabled check fires its event the
 * first time its action is used, then switches itself off. These first uses are also recorded in
 * static flags shared by every instance, which InputDetectorEventAction reads.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class InputDetector : MonoBehaviour
{
    /// <summary>
    /// Only consulted in the old mode; TriggerInputDetected sets it when enableOnce is on.
    /// </summary>
    private bool hasTriggered;

    private OptionsData optionsData => GameSettings.optionsData;

    [SerializeField, HideIf(nameof(useOldSystem))] bool checkForMouseMovement;
    [SerializeField] UnityEvent onMovedMouse= new UnityEvent();
    /// <summary>
    /// Static, so it is shared by all detectors and nothing in this class clears it; the same holds
    /// for the other three static flags.
    /// </summary>
    [ShowNonSerializedField] private static bool _hasMovedMouse;
    public static bool hasMovedMouse => _hasMovedMouse;
    [SerializeField, HideIf(nameof(useOldSystem))] bool checkForKeyboardMovement;
    [SerializeField] UnityEvent onKeyboardMovement = new UnityEvent();
    [ShowNonSerializedField] private static bool _hasMovedKeyboard;
    public static bool hasMovedKeyboard => _hasMovedKeyboard;

    [SerializeField, HideIf(nameof(useOldSystem))] bool checkForCrouch;
    [SerializeField] UnityEvent onCrouch = new UnityEvent();
    [ShowNonSerializedField] private static bool _hasCrouched;
    public static bool hasCrouched => _hasCrouched;

    [SerializeField, HideIf(nameof(useOldSystem))] bool checkForJump;
    [SerializeField] UnityEvent onJump = new UnityEvent();
    [ShowNonSerializedField] private static bool _hasJumped;
    public static bool hasJumped => _hasJumped;

    // old events still exist below for a CLEAN transition

    [SerializeField] bool useOldSystem;
    [SerializeField, ShowIf(nameof(useOldSystem))] bool enableOnce;
    [SerializeField, ShowIf(nameof(useOldSystem))] bool checkForKeyboardInput;
    [SerializeField, ShowIf(nameof(useOldSystem))] bool checkForMouseButtonInputs;
    [SerializeField, ShowIf(nameof(useOldSystem))] bool checkforMouseWheelInputs;
    [SerializeField, ShowIf(nameof(useOldSystem))] UnityEvent OnInputDetected;

    Vector3 lastMousePos;
    Vector3 mouseDelta;

    private void Start()
    {
        lastMousePos = Input.mousePosition;
    }

    private void Update()
    {
        if (hasTriggered && useOldSystem)
            return;

        if (useOldSystem)
        {
            OldSystem();
            return;
        }

        NewSystem();

    }

    /// <summary>
    /// Checks run in order and the first hit returns, so OnInputDetected fires at most once per
    /// frame. Input.anyKeyDown, checked last, also catches keys that type no character, such as the
    /// arrows or Shift.
    /// </summary>
    void OldSystem()
    {
        if (checkForKeyboardInput && Input.inputString.Length > 0)
        {
            TriggerInputDetected();
            return;
        }
        if (checkForMouseButtonInputs)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                TriggerInputDetected();
                return;
            }
        }
        if (checkforMouseWheelInputs && Input.GetAxis("Mouse ScrollWheel") != 0f)
        {
            TriggerInputDetected();
            return;
        }
        if (Input.anyKeyDown && checkForKeyboardInput)
        {
            TriggerInputDetected();
            return;
        }
    }

    void NewSystem()
    {
        //mouse movement
        if (checkForMouseMovement)
        {
            // circumvents potential camera idle output (returned in packet from Windows OS Touchpad Feature) which messed up Input handling
            Vector2 lookInput = InputManager.Instance.Input.Player.Look.ReadValue<Vector2>();
            mouseDelta = Input.mousePosition - lastMousePos;

            // The Look value must have a magnitude above 0.3. Smaller readings are ignored, and
            // the check stays armed until one passes.
            if (lookInput.magnitude > 0.3)
            {
                _hasMovedMouse = true;
                checkForMouseMovement = false;
                onMovedMouse?.Invoke_Safe();
            }

            lastMousePos = Input.mousePosition;
        }

        if (checkForKeyboardMovement)
        {
            // Same threshold: a stick at (0.2, 0.2) has magnitude about 0.28 and does not count,
            // while (0.25, 0.25), about 0.35, does.
            if (InputManager.Instance.Input.Player.Move.ReadValue<Vector2>().magnitude
                > 0.3f)
            {
                _hasMovedKeyboard = true;
                checkForKeyboardMovement = false;
                onKeyboardMovement?.Invoke_Safe();
            }
        }

        if (checkForCrouch)
        {
            // WasPressedThisFrame is true only on the frame a press begins, not while the button
            // is held.
            if (InputManager.Instance.Input.Player.Crouch.WasPressedThisFrame())
            {
                _hasCrouched = true;
                checkForCrouch = false;
                onCrouch?.Invoke_Safe();
            }
        }
        if (checkForJump)
        {
            if (InputManager.Instance.Input.Player.Jump.WasPressedThisFrame())
            {
                _hasJumped = true;
                checkForJump = false;
                onJump?.Invoke_Safe();
            }
        }
    }

    void TriggerInputDetected()
    {
        OnInputDetected?.Invoke();
        // Without enableOnce, the event fires on every frame that input is seen.
        if (enableOnce)
            hasTriggered = true;
    }

    /// <summary>
    /// Re-arms the old mode after enableOnce has stopped it. The new-mode checks and the static
    /// flags are not reset.
    /// </summary>
    public void ResetDetector()
    {
        hasTriggered = false;
    }
}
