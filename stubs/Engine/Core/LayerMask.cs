// Stand-in for UnityEngine.LayerMask: the project's layer names mapped to their numbers.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        // The engine's built-in layers; other names a scene would define are given free numbers on first use.
        static readonly string[] names = new string[32] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0) return i;
            for (i = 6; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
