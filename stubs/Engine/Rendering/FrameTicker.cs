// Stand-in helper (no Unity counterpart): advances time-driven components (animators, legacy animations, videos) once a frame through EngineLoop.Tick.
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface ITicked { void Advance(); }

    internal static class FrameTicker
    {
        static readonly List<Component> items = new List<Component>();

        internal static void Register(Component c)
        {
            items.Add(c);
            EngineLoop.Tick -= Run;
            EngineLoop.Tick += Run;
        }

        static void Run()
        {
            foreach (var c in items.ToArray())
            {
                if (c == null) { items.Remove(c); continue; }
                if (c.gameObject != null && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) ((ITicked)c).Advance();
            }
        }
    }
}
