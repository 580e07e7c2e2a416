// Stand-in for UnityEngine.VFX (VisualEffect, VisualEffectAsset, VFXPropertyBinder): play state, sent events and exposed property values are kept; nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<string> events = new List<string>();
        // Stand-in only: whether the effect is spawning (after Play or the "OnPlay" event, until Stop or "OnStop").
        public bool isPlaying { get; private set; }
        // Stand-in only: every event sent, in order.
        public IReadOnlyList<string> sentEvents => events;
        public void SendEvent(string eventName)
        {
            events.Add(eventName);
            if (eventName == "OnPlay") isPlaying = true;
            else if (eventName == "OnStop") isPlaying = false;
        }
        public void SetVector3(string name, Vector3 v) => values[name] = v;
    }
}

namespace UnityEngine.VFX.Utility
{
    public class VFXPropertyBinder : MonoBehaviour { }
}
