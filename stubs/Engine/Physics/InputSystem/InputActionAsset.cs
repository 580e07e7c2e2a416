// Stand-in for UnityEngine.InputSystem's InputActionMap, InputActionAsset (built from .inputactions JSON), InputBinding, InputControlScheme and the action collection interfaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] items;
        public ReadOnlyArray(TValue[] array) { items = array ?? new TValue[0]; }
        public int Count => items?.Length ?? 0;
        public TValue this[int index] => items[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(items ?? new TValue[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public static implicit operator ReadOnlyArray<TValue>(TValue[] array) => new ReadOnlyArray<TValue>(array);
    }
}

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this.path = path; this.action = action; this.groups = groups; this.processors = processors; this.interactions = interactions; this.name = name;
            id = Guid.Empty; overridePath = null; overrideInteractions = null; overrideProcessors = null; isComposite = false; isPartOfComposite = false;
        }

        public string name { get; set; }
        public Guid id { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string interactions { get; set; }
        public string overrideInteractions { get; set; }
        public string processors { get; set; }
        public string overrideProcessors { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;
        public bool hasOverrides => overridePath != null || overrideInteractions != null || overrideProcessors != null;

        // A mask matches when each of its set fields matches (groups: any shared group).
        public bool Matches(InputBinding binding)
        {
            if (path != null && path != binding.path && path != binding.effectivePath) return false;
            if (action != null && action != binding.action) return false;
            if (name != null && name != binding.name) return false;
            if (id != Guid.Empty && id != binding.id) return false;
            if (groups != null && !groups.Split(';').Intersect((binding.groups ?? "").Split(';')).Any()) return false;
            return true;
        }

        public override string ToString() => $"{action}:{effectivePath}";
    }

    public struct InputControlScheme
    {
        /// <summary>
        /// Empty here, unlike Unity, whose requirement carries a control path and optional and or
        /// flags.
        /// </summary>
        public struct DeviceRequirement
        {
        }

        public InputControlScheme(string name, IEnumerable<DeviceRequirement> devices = null, string bindingGroup = null)
        {
            this.name = name;
            this.bindingGroup = bindingGroup ?? name;
            deviceRequirements = new ReadOnlyArray<DeviceRequirement>((devices ?? Enumerable.Empty<DeviceRequirement>()).ToArray());
        }

        public string name { get; }
        public string bindingGroup { get; set; }
        public ReadOnlyArray<DeviceRequirement> deviceRequirements { get; }
    }

    public interface IInputActionCollection : IEnumerable<InputAction>
    {
        InputBinding? bindingMask { get; set; }
        ReadOnlyArray<InputDevice>? devices { get; set; }
        ReadOnlyArray<InputControlScheme> controlSchemes { get; }
        bool Contains(InputAction action);
        void Enable();
        void Disable();
    }

    public interface IInputActionCollection2 : IInputActionCollection
    {
        IEnumerable<InputBinding> bindings { get; }
        InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false);
        int FindBinding(InputBinding mask, out InputAction action);
    }

    public sealed class InputActionMap : IInputActionCollection2, IDisposable
    {
        internal readonly List<InputAction> actionList = new List<InputAction>();

        public InputActionMap(string name = null) { this.name = name; }

        public string name { get; }
        public Guid id { get; internal set; } = Guid.NewGuid();
        public InputActionAsset asset { get; internal set; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(actionList.ToArray());
        public IEnumerable<InputBinding> bindings => actionList.SelectMany(a => a.bindingList);
        /// <summary>
        /// These are plain stored values: a mask or device list set here never filters which
        /// bindings or devices the map's actions read, unlike Unity.
        /// </summary>
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }
        public ReadOnlyArray<InputControlScheme> controlSchemes => asset != null ? asset.controlSchemes : new ReadOnlyArray<InputControlScheme>(null);

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            // A duplicate action name is accepted here, and FindAction then returns the first
            // match. Unity's AddAction throws InvalidOperationException instead.
            var a = new InputAction(name, type, binding, interactions, processors, expectedControlType) { map = this };
            actionList.Add(a);
            return a;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var a = actionList.FirstOrDefault(x => string.Equals(x.name, actionNameOrId, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == actionNameOrId.Trim('{', '}'));
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            return a;
        }

        public int FindBinding(InputBinding mask, out InputAction action)
        {
            // The index counts over all bindings of the map in action order, whereas Unity returns
            // the index within the found action's bindings.
            int index = 0;
            foreach (var a in actionList)
                foreach (var b in a.bindingList)
                {
                    if (mask.Matches(b)) { action = a; return index; }
                    index++;
                }
            action = null;
            return -1;
        }

        public bool Contains(InputAction action) => actionList.Contains(action);
        public void Enable() { foreach (var a in actionList) a.Enable(); }
        public void Disable() { foreach (var a in actionList) a.Disable(); }
        public void Dispose() => Disable();
        public IEnumerator<InputAction> GetEnumerator() => actionList.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => asset != null ? $"{asset.name}:{name}" : name;
    }

    public class InputActionAsset : ScriptableObject, IInputActionCollection2
    {
        internal readonly List<InputActionMap> mapList = new List<InputActionMap>();
        internal readonly List<InputControlScheme> schemeList = new List<InputControlScheme>();
        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(schemeList.ToArray());
        public IEnumerable<InputBinding> bindings => mapList.SelectMany(m => m.bindings);
        /// <summary>
        /// As in the map, these values are only stored and filter nothing.
        /// </summary>
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var m = mapList.FirstOrDefault(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == nameOrId.Trim('{', '}'));
            if (m == null && throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'", nameof(nameOrId));
            return m;
        }

        // "Map/Action", an action name searched in every map, or an id.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0) found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else foreach (var m in mapList) if ((found = m.FindAction(actionNameOrId)) != null) break;
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{name}'", nameof(actionNameOrId));
            return found;
        }

        public int FindBinding(InputBinding mask, out InputAction action)
        {
            // Adds each earlier map's binding count, so the result is an index over all bindings
            // of the asset.
            int offset = 0;
            foreach (var m in mapList)
            {
                int i = m.FindBinding(mask, out action);
                if (i >= 0) return offset + i;
                offset += m.bindings.Count();
            }
            action = null;
            return -1;
        }

        public bool Contains(InputAction action) => mapList.Any(m => m.Contains(action));
        public void Enable() { foreach (var m in mapList) m.Enable(); }
        public void Disable() { foreach (var m in mapList) m.Disable(); }
        public IEnumerator<InputAction> GetEnumerator() => mapList.SelectMany(m => m.actionList).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
