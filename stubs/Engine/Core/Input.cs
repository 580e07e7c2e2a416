// Stand-in for UnityEngine.Input: key, mouse-button and axis state that the host or a test sets for a frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingPress = new HashSet<KeyCode>(), pendingRelease = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string pendingString = "", frameString = "";

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// Always empty, as nothing fills pendingString; Unity gives the characters typed this
        /// frame.
        /// </summary>
        public static string inputString => frameString;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        // Host and tests: press or release a key; it takes effect at the start of the next frame.
        public static void PressKey(KeyCode key) => pendingPress.Add(key);
        public static void ReleaseKey(KeyCode key) => pendingRelease.Add(key);

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in pendingPress) if (held.Add(k)) down.Add(k);
            foreach (var k in pendingRelease) if (held.Remove(k)) up.Add(k);
            pendingPress.Clear(); pendingRelease.Clear();
            frameString = pendingString; pendingString = "";
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pendingPress.Clear(); pendingRelease.Clear(); axes.Clear(); frameString = pendingString = ""; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// Every axis reads 0, as nothing fills axes; Unity throws for an axis not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }
}
