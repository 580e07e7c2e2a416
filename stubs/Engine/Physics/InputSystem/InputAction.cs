// Stand-in for UnityEngine.InputSystem.InputAction: reads its bindings against the key, mouse and stick state of each frame, or holds the value the host or a test sets; a change counts for the next frame, as device input does in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value = 0, Button = 1, PassThrough = 2 }
    public enum InputActionPhase { Disabled = 0, Waiting = 1, Started = 2, Performed = 3, Canceled = 4 }

    public sealed class InputAction
    {
        /// <summary>
        /// Holds only the action and phase, which ToString shows. Unity's CallbackContext also
        /// exposes action, phase, control, ReadValue and the started, performed and canceled flags.
        /// </summary>
        public struct CallbackContext
        {
            readonly InputAction owner;
            readonly InputActionPhase contextPhase;
            internal CallbackContext(InputAction action, InputActionPhase phase) { owner = action; contextPhase = phase; }
            public override string ToString() => $"{owner?.name} {contextPhase}";
        }

        internal readonly List<InputBinding> bindingList = new List<InputBinding>();
        internal InputActionMap map;
        object value;
        InputControl lastControl;
        object lastResolved;
        bool actuated, pressed;
        int pressFrame = -1, releaseFrame = -1, performFrame = -1;
        double startTime;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            this.expectedControlType = expectedControlType;
            this.interactions = interactions;
            this.processors = processors;
            // Interactions and processors are stored as strings but never applied to the value,
            // unlike Unity, which runs them on every change.
            if (binding != null) bindingList.Add(new InputBinding(binding, name) { interactions = interactions, processors = processors });
        }

        public string name { get; }
        public InputActionType type { get; }
        public Guid id { get; internal set; } = Guid.NewGuid();
        public string expectedControlType { get; set; }
        public string interactions { get; }
        public string processors { get; }
        public InputActionMap actionMap => map;
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public bool inProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
        public InputControl activeControl => enabled && actuated ? lastControl : null;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            phase = InputActionPhase.Waiting;
            InputSystem.enabledActions.Add(this);
        }

        public void Disable()
        {
            if (!enabled) return;
            if (inProgress) Raise(canceled, InputActionPhase.Canceled);
            enabled = false;
            phase = InputActionPhase.Disabled;
            InputSystem.enabledActions.Remove(this);
        }

        public TValue ReadValue<TValue>() where TValue : struct => enabled ? Convert<TValue>(value) : default;
        public bool IsPressed() => enabled && pressed;
        public bool WasPressedThisFrame() => enabled && pressFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => enabled && releaseFrame == Time.frameCount;

        // Stand-in only: set the action's value (float, bool, Vector2, ...), optionally from a control of a device.
        // A change made between frames N and N+1 (or during frame N) is seen by WasPressedThisFrame and the
        // like during frame N+1, as Unity reads device input at the start of a frame.
        public void SetValue(object newValue, InputControl control = null) => Apply(newValue, control, Time.frameCount + 1);

        // At the start of each frame: the strongest of the bindings (effective paths, so overrides count) read against
        // the frame's key, mouse and stick state; applied for this frame when it changed, so a value the host set stays.
        internal void Resolve()
        {
            bool vector = expectedControlType == "Vector2";
            object best = vector ? (object)Vector2.zero : 0f;
            InputControl bestControl = null;
            float bestMagnitude = 0f;
            for (int i = 0; i < bindingList.Count; i++)
            {
                var b = bindingList[i];
                if (b.isPartOfComposite) continue;
                object v; InputControl c;
                // Every composite is read as a 2D vector from parts named up, down, left and
                // right. The composite's own type and mode are ignored, whereas Unity builds the
                // value according to the composite type.
                if (b.isComposite)
                {
                    Vector2 sum = Vector2.zero; c = null;
                    for (int j = i + 1; j < bindingList.Count && bindingList[j].isPartOfComposite; j++)
                    {
                        float part = Magnitude(InputSystem.ReadControl(bindingList[j].effectivePath, out var partControl));
                        if (part <= 0f) continue;
                        c ??= partControl;
                        switch (bindingList[j].name?.ToLowerInvariant())
                        {
                            case "up": sum.y += part; break;
                            case "down": sum.y -= part; break;
                            case "left": sum.x -= part; break;
                            case "right": sum.x += part; break;
                        }
                    }
                    v = sum.magnitude > 1f ? sum.normalized : sum;
                }
                else v = InputSystem.ReadControl(b.effectivePath, out c);
                float m = Magnitude(v);
                if (m <= bestMagnitude) continue;
                bestMagnitude = m; bestControl = c;
                best = vector ? (v is Vector2 v2 ? v2 : Vector2.zero) : (object)(v is Vector2 ? m : (float)v);
            }
            bool changed = lastResolved == null ? bestMagnitude > 0f : !lastResolved.Equals(best);
            lastResolved = best;
            if (changed) Apply(best, bestControl, Time.frameCount);
        }

        void Apply(object newValue, InputControl control, int frame)
        {
            value = newValue;
            if (control != null) lastControl = control;
            if (control?.device != null) InputSystem.RaiseEvent(control.device);
            if (!enabled) return;

            float magnitude = Magnitude(newValue);
            bool wasActuated = actuated, wasPressed = pressed;
            actuated = magnitude > 0f;
            pressed = magnitude >= InputSystem.pressPoint;
            if (pressed && !wasPressed) pressFrame = frame;
            if (!pressed && wasPressed) releaseFrame = frame;

            switch (type)
            {
                case InputActionType.Button:
                    // Started and performed are raised together once the press point is crossed.
                    // Unity's default button interaction goes to started as soon as the button is
                    // actuated.
                    if (pressed && !wasPressed)
                    {
                        startTime = Time.realtimeSinceStartupAsDouble;
                        Raise(started, InputActionPhase.Started);
                        performFrame = frame;
                        Raise(performed, InputActionPhase.Performed);
                    }
                    else if (!actuated && wasActuated && inProgress) Raise(canceled, InputActionPhase.Canceled);
                    break;
                case InputActionType.PassThrough:
                    performFrame = frame;
                    Raise(performed, InputActionPhase.Performed);
                    break;
                default:
                    if (actuated)
                    {
                        if (!wasActuated) { startTime = Time.realtimeSinceStartupAsDouble; Raise(started, InputActionPhase.Started); }
                        performFrame = frame;
                        Raise(performed, InputActionPhase.Performed);
                    }
                    else if (wasActuated) Raise(canceled, InputActionPhase.Canceled);
                    break;
            }
            if (!actuated && type != InputActionType.PassThrough) phase = InputActionPhase.Waiting;
        }

        // Stand-in only: a button press and release (value 1 and 0).
        public void Press(InputControl control = null) => SetValue(1f, control);
        public void Release(InputControl control = null) => SetValue(0f, control);

        void Raise(Action<CallbackContext> handlers, InputActionPhase p)
        {
            phase = p;
            handlers?.Invoke(new CallbackContext(this, p));
            if (p == InputActionPhase.Canceled) phase = InputActionPhase.Waiting;
        }

        internal static float Magnitude(object v)
        {
            switch (v)
            {
                case null: return 0f;
                case bool b: return b ? 1f : 0f;
                case float f: return Mathf.Abs(f);
                case double d: return (float)Math.Abs(d);
                case int i: return Math.Abs(i);
                case Vector2 v2: return v2.magnitude;
                case Vector3 v3: return v3.magnitude;
                case Quaternion _: return 1f;
                default: return 1f;
            }
        }

        /// <summary>
        /// A value of another type is converted here, or gives default. Unity's ReadValue throws
        /// InvalidOperationException when the type does not match the control's.
        /// </summary>
        internal static TValue Convert<TValue>(object v) where TValue : struct
        {
            if (v is TValue t) return t;
            if (v == null) return default;
            object r = null;
            if (typeof(TValue) == typeof(float)) r = Magnitude(v) * (v is float f && f < 0f ? -1f : 1f);
            else if (typeof(TValue) == typeof(bool)) r = Magnitude(v) >= InputSystem.pressPoint;
            else if (typeof(TValue) == typeof(Vector2) && v is Vector3 v3) r = new Vector2(v3.x, v3.y);
            else if (typeof(TValue) == typeof(Vector3) && v is Vector2 v2) r = new Vector3(v2.x, v2.y, 0f);
            else if (typeof(TValue) == typeof(int) && v is IConvertible) r = System.Convert.ToInt32(v);
            else if (typeof(TValue) == typeof(double) && v is IConvertible) r = System.Convert.ToDouble(v);
            return r is TValue ok ? ok : default;
        }

        public override string ToString() => map != null ? $"{map.name}/{name}" : name;
    }
}
