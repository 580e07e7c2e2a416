// Stand-in for UnityEngine.VFX (VisualEffect, VisualEffectAsset, VFXPropertyBinder): play state, sent events and exposed property values are kept; nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffectAsset : Object { }

    public class VisualEffect : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<string> events = new List<string>();

        public VisualEffectAsset visualEffectAsset { get; set; }
        public bool pause { get; set; }
        public float playRate { get; set; } = 1f;
        public uint startSeed { get; set; }
        public bool resetSeedOnPlay { get; set; } = true;
        public bool culled => false;
        public int aliveParticleCount => 0;
        // Stand-in only: whether the effect is spawning (after Play or the "OnPlay" event, until Stop or "OnStop").
        public bool isPlaying { get; private set; }
        // Stand-in only: every event sent, in order.
        public IReadOnlyList<string> sentEvents => events;

        public void Play() => SendEvent("OnPlay");
        public void Stop() => SendEvent("OnStop");
        public void Reinit() { isPlaying = false; }
        public void SendEvent(string eventName)
        {
            events.Add(eventName);
            if (eventName == "OnPlay") isPlaying = true;
            else if (eventName == "OnStop") isPlaying = false;
        }
        public void SendEvent(int eventNameID) => SendEvent(Shader.NameOf(eventNameID));

        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;
        bool Has<T>(string name) => values.TryGetValue(name, out var v) && v is T;
        public void SetFloat(string name, float f) => values[name] = f;
        public void SetFloat(int nameID, float f) => values[Shader.NameOf(nameID)] = f;
        public float GetFloat(string name) => Get<float>(name);
        public bool HasFloat(string name) => Has<float>(name);
        public void SetInt(string name, int i) => values[name] = i;
        public int GetInt(string name) => Get<int>(name);
        public bool HasInt(string name) => Has<int>(name);
        public void SetUInt(string name, uint i) => values[name] = i;
        public uint GetUInt(string name) => Get<uint>(name);
        public void SetBool(string name, bool b) => values[name] = b;
        public bool GetBool(string name) => Get<bool>(name);
        public bool HasBool(string name) => Has<bool>(name);
        public void SetVector2(string name, Vector2 v) => values[name] = v;
        public Vector2 GetVector2(string name) => Get<Vector2>(name);
        public void SetVector3(string name, Vector3 v) => values[name] = v;
        public void SetVector3(int nameID, Vector3 v) => values[Shader.NameOf(nameID)] = v;
        public Vector3 GetVector3(string name) => Get<Vector3>(name);
        public bool HasVector3(string name) => Has<Vector3>(name);
        public void SetVector4(string name, Vector4 v) => values[name] = v;
        public Vector4 GetVector4(string name) => Get<Vector4>(name);
        public void SetTexture(string name, Texture t) => values[name] = t;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetGradient(string name, Gradient g) => values[name] = g;
        public Gradient GetGradient(string name) => Get<Gradient>(name);
        public void SetAnimationCurve(string name, AnimationCurve c) => values[name] = c;
        public AnimationCurve GetAnimationCurve(string name) => Get<AnimationCurve>(name);
    }
}

namespace UnityEngine.VFX.Utility
{
    public class VFXPropertyBinder : MonoBehaviour { }
}
