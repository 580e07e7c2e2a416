// Stand-in for UnityEngine.InputSystem's controls, devices (Mouse, Gamepad), InputSystem events and InputEventPtr: values the host or a test sets.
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
        public string displayName => name;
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
    }

    public class Mouse : InputDevice
    {
        static Mouse currentMouse;
        public Mouse()
        {
            delta = Control<Vector2Control>("delta");
            position = Control<Vector2Control>("position");
            scroll = Control<Vector2Control>("scroll");
            delta.resetsEachFrame = scroll.resetsEachFrame = true;
        }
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
        public static Gamepad current { get; private set; }
        public Vector2Control leftStick { get; }
        public Vector2Control rightStick { get; }
        public override void MakeCurrent() => current = this;
    }

    public static class InputSystem
    {
        static readonly List<InputDevice> deviceList = new List<InputDevice>();
        static int nextDeviceId = 1;

        public static float pressPoint => 0.5f;
        public static IReadOnlyList<InputDevice> devices => deviceList;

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

        public static void RemoveDevice(InputDevice device)
        {
            if (!deviceList.Remove(device)) return;
            device.added = false;
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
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
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct InputEventPtr
    {
        public InputEventPtr(int deviceId, bool handled = false) { this.deviceId = deviceId; this.handled = handled; }
        public bool valid => deviceId != 0;
        public int deviceId { get; }
        public bool handled { get; set; }
        public double time => Time.realtimeSinceStartupAsDouble;
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : MonoBehaviour
    {
    }
}
