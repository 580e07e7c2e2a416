// Stand-in for UnityEngine's Animator, its state/clip info, AnimationClip, RuntimeAnimatorController, StateMachineBehaviour and the legacy Animation: parameters and the played state are kept, and state time advances each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public AnimatorControllerParameterType type { get; set; } = AnimatorControllerParameterType.Float;
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get; set; }
        // Nothing is bound to the clip's curves, so sampling changes nothing.
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        // The parameters an animator starts with when this controller is assigned.
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal int layer;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// The stub never calls OnStateEnter or OnStateUpdate, while Unity calls them as the
        /// animator enters and updates a state.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour, ITicked
    {
        // Serializable lists, so that Instantiate copies them.
        [Serializable] class Param { public int hash; public string name; public AnimatorControllerParameterType type; public float f; public int i; public bool b; }
        [Serializable] class LayerState { public int index; public string state; public float time; }

        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        List<Param> parameterTable = new List<Param>();
        List<LayerState> layers = new List<LayerState>();
        RuntimeAnimatorController controller;

        public Animator() { FrameTicker.Register(this); }

        // Animator.StringToHash is the CRC-32 of the name.
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            int hash = (int)(c ^ 0xFFFFFFFF);
            hashNames[hash] = name;
            return hash;
        }
        static string NameOf(int hash) => hashNames.TryGetValue(hash, out var n) ? n : hash.ToString();
        internal static string LayerName(int layer) => layer == 0 ? "Base Layer" : "Layer " + layer;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                parameterTable = new List<Param>();
                layers = new List<LayerState>();
                if (value != null)
                    foreach (var p in value.parameters)
                        parameterTable.Add(new Param { hash = StringToHash(p.name), name = p.name, type = p.type, f = p.defaultFloat, i = p.defaultInt, b = p.defaultBool });
            }
        }

        public AnimatorControllerParameter[] parameters => parameterTable
            .Select(p => new AnimatorControllerParameter { name = p.name, type = p.type, defaultFloat = p.f, defaultInt = p.i, defaultBool = p.b }).ToArray();

        Param Get(int hash, AnimatorControllerParameterType type)
        {
            var p = Find(hash);
            if (p == null) parameterTable.Add(p = new Param { hash = hash, name = NameOf(hash), type = type });
            return p;
        }
        Param Find(int hash) => parameterTable.Find(p => p.hash == hash);

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        /// <summary>
        /// Setting a name the animator does not have adds it as a new parameter of this type in
        /// this stub, unlike Unity, which logs a warning and ignores the call.
        /// </summary>
        public void SetFloat(int id, float value) => Get(id, AnimatorControllerParameterType.Float).f = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Find(id)?.f ?? 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => Get(id, AnimatorControllerParameterType.Int).i = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Get(id, AnimatorControllerParameterType.Bool).b = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Find(id)?.b ?? false;
        // Nothing consumes a trigger here (there is no state graph), so it stays set until reset.
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Get(id, AnimatorControllerParameterType.Trigger).b = true;

        LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            var s = layers.Find(l => l.index == layer);
            if (s == null) layers.Add(s = new LayerState { index = layer });
            return s;
        }
        AnimationClip ClipOf(string state) => controller?.animationClips?.FirstOrDefault(c => c != null && c.name == state);
        float LengthOf(string state) { var c = ClipOf(state); return c != null && c.length > 0f ? c.length : 1f; }

        /// <summary>
        /// Any state name is accepted, and a negative layer always means layer 0 in this stub,
        /// whereas Unity searches the layers for a state with that name and warns when none has it.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var s = Layer(layer);
            s.state = stateName;
            s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Layer(layerIndex);
            if (s.state == null) return new AnimatorStateInfo { layer = layerIndex, speed = speed, length = 1f };
            var clip = ClipOf(s.state);
            return new AnimatorStateInfo
            {
                stateName = s.state, layer = layerIndex,
                fullPathHash = StringToHash(LayerName(layerIndex) + "." + s.state), shortNameHash = StringToHash(s.state),
                normalizedTime = s.time, length = LengthOf(s.state), speed = speed, loop = clip != null && clip.isLooping,
            };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = Layer(layerIndex);
            var clip = s.state == null ? null : ClipOf(s.state);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => GetCurrentAnimatorClipInfo(layerIndex).Length;

        // Advances every layer's state time by deltaTime at the animator's speed.
        public void Update(float deltaTime)
        {
            // Only the state time moves here: no transitions are taken and no clip is sampled,
            // unlike Unity's Animator.Update, which also evaluates the controller and poses the
            // object.
            foreach (var s in layers)
                if (s.state != null) s.time += deltaTime * speed / LengthOf(s.state);
        }

        void ITicked.Advance() => Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    [Serializable]
    public sealed class AnimationState
    {
        public string name { get; set; } = "";
        public AnimationClip clip { get; internal set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable, ITicked
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        public Animation() { FrameTicker.Register(this); }
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(string animation)
        {
            var target = this[animation];
            if (target == null) return false;
            foreach (var s in states) if (s != target) s.enabled = false;
            target.enabled = true;
            // The state is always rewound to zero here, while Unity leaves an animation that is
            // already playing at its current time.
            target.time = 0f;
            return true;
        }

        // Once/Clamp states stop at the clip's end; ClampForever holds the last frame and keeps playing; Loop and PingPong run on.
        void ITicked.Advance()
        {
            foreach (var s in states.Where(s => s.enabled))
            {
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip != null ? s.clip.wrapMode : WrapMode.Default;
                if (s.length > 0f && s.time >= s.length && (mode == WrapMode.Default || mode == WrapMode.Once))
                {
                    s.enabled = false;
                    s.time = 0f;
                }
                else if (mode == WrapMode.ClampForever && s.time > s.length) s.time = s.length;
            }
        }
    }
}
