// Stand-in for UnityEngine.InputSystem's controls, devices (Keyboard, Mouse, Gamepad), InputSystem events and InputEventPtr: values the host or a test sets; binding paths read against them.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal InputDevice owner;
        public string name { get; internal set; }
        public string path => owner == null || owner == this ? $"/{name}" : $"/{owner.name}/{name}";
        public InputDevice device => owner;
        public abstract object ReadValueAsObject();
        public override string ToString() => path;
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        TValue current;
        int setFrame;
        internal bool resetsEachFrame; // deltas: a value set before or during frame N is read during frame N+1 only
        public TValue ReadValue() => resetsEachFrame && Time.frameCount > setFrame + 1 ? default : current;
        public override object ReadValueAsObject() => ReadValue();
        // Stand-in only: the control's current value.
        public void SetValue(TValue value) { current = value; setFrame = Time.frameCount; }
    }

    public class InputDevice : InputControl
    {
        public InputDevice() { owner = this; name = GetType().Name; }
        public int deviceId { get; internal set; }
        public bool added { get; internal set; }
        public override object ReadValueAsObject() => null;
        public virtual void MakeCurrent() { }
        internal T Control<T>(string controlName) where T : InputControl, new() => new T { owner = this, name = controlName };
        readonly Dictionary<string, ButtonControl> buttons = new Dictionary<string, ButtonControl>();
        // A button of this device by its control name; its state is the Input stand-in's key state.
        internal ButtonControl Button(string controlName)
        {
            if (!buttons.TryGetValue(controlName, out var b)) buttons[controlName] = b = Control<ButtonControl>(controlName);
            return b;
        }
    }

    // Its keys are read from the Input stand-in (Input.PressKey), by their Input System names.
    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Exposes no key controls, whereas Unity's Keyboard has spaceKey, wKey and an indexer by
        /// Key; keys here are reached only through binding paths. current adds a keyboard on first
        /// read, where Unity gives null when no keyboard is present.
        /// </summary>
        internal static Keyboard currentKeyboard;
        public static Keyboard current => currentKeyboard ??= InputSystem.AddDevice<Keyboard>();
        public override void MakeCurrent() => currentKeyboard = this;
    }

    public class Mouse : InputDevice
    {
        internal static Mouse currentMouse;
        public Mouse()
        {
            delta = Control<Vector2Control>("delta");
            position = Control<Vector2Control>("position");
            scroll = Control<Vector2Control>("scroll");
            delta.resetsEachFrame = scroll.resetsEachFrame = true;
        }
        /// <summary>
        /// A mouse is created on first read here, whereas Unity's Mouse.current is null when there
        /// is no mouse. This mouse also has no button controls.
        /// </summary>
        public static Mouse current { get => currentMouse ??= InputSystem.AddDevice<Mouse>(); private set => currentMouse = value; }
        public Vector2Control delta { get; }
        public Vector2Control position { get; }
        public Vector2Control scroll { get; }
        public override void MakeCurrent() => current = this;
    }

    public class Gamepad : InputDevice
    {
        public Gamepad()
        {
            leftStick = Control<Vector2Control>("leftStick");
            rightStick = Control<Vector2Control>("rightStick");
        }
        public static Gamepad current { get; internal set; }
        public Vector2Control leftStick { get; }
        public Vector2Control rightStick { get; }
        public override void MakeCurrent() => current = this;
    }

    public static class InputSystem
    {
        static readonly List<InputDevice> deviceList = new List<InputDevice>();
        static int nextDeviceId = 1;

        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        /// <summary>
        /// Fixed at 0.5, the default of Unity's adjustable
        /// InputSystem.settings.defaultButtonPressPoint.
        /// </summary>
        public static float pressPoint => 0.5f;

        public static event Action<InputEventPtr, InputDevice> onEvent;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var d = new TDevice { deviceId = nextDeviceId++, added = true };
            if (name != null) d.name = name;
            deviceList.Add(d);
            d.MakeCurrent();
            onDeviceChange?.Invoke(d, InputDeviceChange.Added);
            return d;
        }

        // Each frame, after the key state: the enabled actions read their bindings.
        internal static void Update() { foreach (var a in enabledActions.ToArray()) a.Resolve(); }

        internal static void Reset()
        {
            enabledActions.Clear();
            deviceList.Clear();
            Keyboard.currentKeyboard = null; Mouse.currentMouse = null; Gamepad.current = null;
        }

        static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>
        {
            ["space"] = KeyCode.Space, ["enter"] = KeyCode.Return, ["escape"] = KeyCode.Escape, ["tab"] = KeyCode.Tab,
            ["leftCtrl"] = KeyCode.LeftControl, ["leftShift"] = KeyCode.LeftShift, ["backquote"] = KeyCode.BackQuote,
            ["upArrow"] = KeyCode.UpArrow, ["downArrow"] = KeyCode.DownArrow, ["leftArrow"] = KeyCode.LeftArrow, ["rightArrow"] = KeyCode.RightArrow,
            ["leftButton"] = KeyCode.Mouse0, ["rightButton"] = KeyCode.Mouse1, ["middleButton"] = KeyCode.Mouse2,
            ["buttonSouth"] = KeyCode.JoystickButton0, ["buttonEast"] = KeyCode.JoystickButton1, ["buttonWest"] = KeyCode.JoystickButton2,
            ["buttonNorth"] = KeyCode.JoystickButton3, ["leftShoulder"] = KeyCode.JoystickButton4, ["rightShoulder"] = KeyCode.JoystickButton5,
            ["select"] = KeyCode.JoystickButton6, ["start"] = KeyCode.JoystickButton7,
        };

        // The value (a float or a Vector2) of a binding path such as "<Keyboard>/w", "<Mouse>/delta" or "<Gamepad>/leftStick";
        // buttons read the Input stand-in's keys (gamepad buttons as KeyCode.JoystickButton0-7), sticks and deltas their controls.
        internal static object ReadControl(string path, out InputControl control)
        {
            control = null;
            if (string.IsNullOrEmpty(path) || !path.StartsWith("<")) return 0f;
            int slash = path.IndexOf('/');
            if (slash < 0) return 0f;
            string layout = path.Substring(1, path.IndexOf('>') - 1), name = path.Substring(slash + 1);
            InputDevice device = layout == "Keyboard" ? Keyboard.current : layout == "Mouse" ? Mouse.current : layout == "Gamepad" ? (InputDevice)Gamepad.current : null;
            if (device == null) return 0f;
            Vector2Control stick = device is Mouse m ? (name == "delta" ? m.delta : name == "scroll" ? m.scroll : null)
                : device is Gamepad g ? (name == "leftStick" ? g.leftStick : name == "rightStick" ? g.rightStick : null) : null;
            if (stick != null) { control = stick; return stick.ReadValue(); }
            KeyCode key = keyNames.TryGetValue(name, out var k) ? k : name.Length == 1 ? (KeyCode)char.ToLowerInvariant(name[0]) : KeyCode.None;
            var button = device.Button(name);
            button.SetValue(key != KeyCode.None && Input.GetKey(key) ? 1f : 0f);
            control = button;
            return button.ReadValue();
        }

        // Stand-in only: an input event from the device (raised when an action is set from one of its controls).
        public static void RaiseEvent(InputDevice device, bool handled = false)
            => onEvent?.Invoke(new InputEventPtr(device.deviceId, handled), device);
    }

    public enum InputDeviceChange { Added, Removed, Disconnected, Reconnected, Enabled, Disabled, UsageChanged, ConfigurationChanged, SoftReset, HardReset }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control : InputControl<Vector2> { }
    /// <summary>
    /// Has no isPressed or wasPressedThisFrame, unlike Unity's ButtonControl. A button's value is
    /// set only when a binding path reads it.
    /// </summary>
    public class ButtonControl : InputControl<float> { }
}

namespace UnityEngine.InputSystem.LowLevel
{
    /// <summary>
    /// Holds only a device id and a handled flag, whereas Unity's InputEventPtr points to raw event
    /// memory.
    /// </summary>
    public struct InputEventPtr
    {
        public InputEventPtr(int deviceId, bool handled = false) { this.deviceId = deviceId; this.handled = handled; }
        public int deviceId { get; }
        public bool handled { get; set; }
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Empty: none of the actions, pointer handling or navigation handling of Unity's UI input
    /// module.
    /// </summary>
    public class InputSystemUIInputModule : MonoBehaviour
    {
    }
}
