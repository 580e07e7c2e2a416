// Stand-in for UnityEngine.Rendering's volume framework (Volume, VolumeProfile, VolumeComponent, the VolumeParameter kinds, VolumeManager/VolumeStack with real weighted blending).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
        public virtual void SetValue(VolumeParameter parameter) { }
        internal abstract void Blend(VolumeParameter from, VolumeParameter to, float t);
        internal VolumeParameter Copy() => (VolumeParameter)MemberwiseClone();
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;
        public VolumeParameter() : this(default, false) { }
        protected VolumeParameter(T value, bool overrideState) { m_Value = value; this.overrideState = overrideState; }
        public virtual T value { get => m_Value; set => m_Value = value; }
        public override void SetValue(VolumeParameter parameter) => m_Value = ((VolumeParameter<T>)parameter).m_Value;
        // Steps to the target unless the parameter kind interpolates.
        public virtual void Interp(T from, T to, float t) => m_Value = t > 0f ? to : from;
        internal override void Blend(VolumeParameter from, VolumeParameter to, float t) => Interp(((VolumeParameter<T>)from).value, ((VolumeParameter<T>)to).value, t);
        public override string ToString() => $"{value} ({overrideState})";
        public static implicit operator T(VolumeParameter<T> prop) => prop.m_Value;
    }

    public class BoolParameter : VolumeParameter<bool> { public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState) { } }
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState) { }
        public override void Interp(int from, int to, float t) => m_Value = (int)(from + (to - from) * t);
    }
    public class ClampedIntParameter : IntParameter
    {
        public int min, max;
        public ClampedIntParameter(int value, int min, int max, bool overrideState = false) : base(value, overrideState) { this.min = min; this.max = max; }
        public override int value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
        public override void Interp(float from, float to, float t) => m_Value = from + (to - from) * t;
    }
    public class ClampedFloatParameter : FloatParameter
    {
        public float min, max;
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState) { this.min = min; this.max = max; }
        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }
    public class MinFloatParameter : FloatParameter
    {
        public float min;
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState) { this.min = min; }
        public override float value { get => m_Value; set => m_Value = Mathf.Max(value, min); }
    }
    public class MaxFloatParameter : FloatParameter
    {
        public float max;
        public MaxFloatParameter(float value, float max, bool overrideState = false) : base(value, overrideState) { this.max = max; }
        public override float value { get => m_Value; set => m_Value = Mathf.Min(value, max); }
    }
    public class ColorParameter : VolumeParameter<Color>
    {
        public bool hdr, showAlpha = true, showEyeDropper = true;
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { }
        public ColorParameter(Color value, bool hdr, bool showAlpha, bool showEyeDropper, bool overrideState = false) : base(value, overrideState)
        { this.hdr = hdr; this.showAlpha = showAlpha; this.showEyeDropper = showEyeDropper; }
        public override void Interp(Color from, Color to, float t) => m_Value = Color.LerpUnclamped(from, to, t);
    }
    public class Vector2Parameter : VolumeParameter<Vector2>
    {
        public Vector2Parameter(Vector2 value, bool overrideState = false) : base(value, overrideState) { }
        public override void Interp(Vector2 from, Vector2 to, float t) => m_Value = from + (to - from) * t;
    }
    public class Vector3Parameter : VolumeParameter<Vector3>
    {
        public Vector3Parameter(Vector3 value, bool overrideState = false) : base(value, overrideState) { }
        public override void Interp(Vector3 from, Vector3 to, float t) => m_Value = from + (to - from) * t;
    }
    public class Vector4Parameter : VolumeParameter<Vector4>
    {
        public Vector4Parameter(Vector4 value, bool overrideState = false) : base(value, overrideState) { }
        public override void Interp(Vector4 from, Vector4 to, float t) => m_Value = from + (to - from) * t;
    }
    public class TextureParameter : VolumeParameter<Texture> { public TextureParameter(Texture value, bool overrideState = false) : base(value, overrideState) { } }
    public class CubemapParameter : VolumeParameter<Texture> { public CubemapParameter(Texture value, bool overrideState = false) : base(value, overrideState) { } }
    public class AnimationCurveParameter : VolumeParameter<AnimationCurve> { public AnimationCurveParameter(AnimationCurve value, bool overrideState = false) : base(value, overrideState) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class VolumeComponentMenuForRenderPipeline : Attribute
    {
        public string menu { get; }
        public Type[] pipelineTypes { get; }
        public VolumeComponentMenuForRenderPipeline(string menu, params Type[] pipelineTypes) { this.menu = menu; this.pipelineTypes = pipelineTypes; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class VolumeComponentMenu : Attribute
    {
        public string menu { get; }
        public VolumeComponentMenu(string menu) { this.menu = menu; }
    }

    public class VolumeComponent : ScriptableObject
    {
        ReadOnlyCollection<VolumeParameter> list;
        public bool active { get; set; } = true;

        IEnumerable<FieldInfo> ParameterFields() => GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => typeof(VolumeParameter).IsAssignableFrom(f.FieldType)).OrderBy(f => f.MetadataToken);

        public ReadOnlyCollection<VolumeParameter> parameters =>
            list ??= ParameterFields().Select(f => (VolumeParameter)f.GetValue(this)).Where(p => p != null).ToList().AsReadOnly();

        public void SetAllOverridesTo(bool state) { foreach (var p in parameters) p.overrideState = state; }

        // Moves each overridden parameter of the given state toward this component's value by interpFactor.
        public virtual void Override(VolumeComponent state, float interpFactor)
        {
            var mine = parameters; var theirs = state.parameters;
            for (int i = 0; i < mine.Count && i < theirs.Count; i++)
                if (mine[i].overrideState) { theirs[i].overrideState = true; theirs[i].Blend(theirs[i], mine[i], interpFactor); }
        }

        // A copy whose parameters are copies too, so changing one does not change the other.
        internal VolumeComponent CloneComponent()
        {
            var copy = (VolumeComponent)Instantiate(this);
            copy.list = null;
            foreach (var f in ParameterFields())
                if (f.GetValue(this) is VolumeParameter p) f.SetValue(copy, p.Copy());
            copy.name = name;
            return copy;
        }
        internal void ResetParametersFrom(VolumeComponent defaults)
        {
            var mine = parameters; var src = defaults.parameters;
            for (int i = 0; i < mine.Count && i < src.Count; i++) { mine[i].SetValue(src[i]); mine[i].overrideState = false; }
        }
    }

    public sealed class VolumeProfile : ScriptableObject, ICloneFixup
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool isDirty { get; set; } = true;

        void ICloneFixup.AfterClone() { components = components.Select(c => c.CloneComponent()).ToList(); }

        public T Add<T>(bool overrides = false) where T : VolumeComponent => (T)Add(typeof(T), overrides);
        public VolumeComponent Add(Type type, bool overrides = false)
        {
            if (Has(type)) throw new InvalidOperationException("Component already exists in the volume");
            var c = (VolumeComponent)CreateInstance(type);
            c.SetAllOverridesTo(overrides);
            components.Add(c);
            isDirty = true;
            return c;
        }
        public bool Has(Type type) => components.Any(c => c.GetType() == type);
        public bool TryGet<T>(out T component) where T : VolumeComponent => TryGet(typeof(T), out component);
        public bool TryGet<T>(Type type, out T component) where T : VolumeComponent
        {
            component = (T)components.FirstOrDefault(c => c.GetType() == type);
            return component != null;
        }
        public void Reset() { components.Clear(); isDirty = true; }
    }

    public class Volume : MonoBehaviour
    {
        VolumeProfile instance;
        /// <summary>
        /// Only volumes with isGlobal true are ever blended here; this stub has no blendDistance or
        /// colliders, so a local volume never contributes, whereas Unity blends local volumes by
        /// distance to the trigger.
        /// </summary>
        public bool isGlobal = true;
        public float priority;
        [Range(0f, 1f)] public float weight = 1f;
        public VolumeProfile sharedProfile;

        // As in Unity, reading profile gives this volume its own copy of the shared profile.
        public VolumeProfile profile
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedProfile != null ? Instantiate(sharedProfile) : ScriptableObject.CreateInstance<VolumeProfile>();
                    if (sharedProfile != null) instance.name = sharedProfile.name;
                }
                return instance;
            }
            set => instance = value;
        }
        internal VolumeProfile EffectiveProfile => instance ?? sharedProfile;
    }

    public sealed class VolumeStack : IDisposable
    {
        readonly Dictionary<Type, VolumeComponent> defaults = new Dictionary<Type, VolumeComponent>();
        readonly Dictionary<Type, VolumeComponent> current = new Dictionary<Type, VolumeComponent>();

        // Starts from the type's defaults and blends in every enabled global volume holding an active component of that type, lowest priority first.
        public T GetComponent<T>() where T : VolumeComponent => (T)GetComponent(typeof(T));
        /// <summary>
        /// Unlike Unity, where VolumeManager.Update blends all volumes into the stack once per
        /// frame and GetComponent only returns the stored result, this stub reblends on every call:
        /// the cached state is reset to the defaults with overrides cleared, then each matching
        /// volume in turn applies its overridden parameters at its weight. The same instance is
        /// returned every time, so a reference kept by the caller changes on the next call.
        /// </summary>
        public VolumeComponent GetComponent(Type type)
        {
            if (!defaults.TryGetValue(type, out var def))
            {
                defaults[type] = def = (VolumeComponent)ScriptableObject.CreateInstance(type);
                current[type] = (VolumeComponent)ScriptableObject.CreateInstance(type);
            }
            var state = current[type];
            state.ResetParametersFrom(def);
            // Volume layers and the camera's layer mask play no part here, unlike Unity; every
            // enabled global volume in the scene with a profile and positive weight is considered.
            var volumes = Object.FindObjectsOfType<Volume>().Where(v => v.enabled && v.isGlobal && v.EffectiveProfile != null && v.weight > 0f).OrderBy(v => v.priority);
            foreach (var v in volumes)
            {
                var c = v.EffectiveProfile.components.FirstOrDefault(x => x.GetType() == type && x.active);
                if (c != null) c.Override(state, Mathf.Clamp01(v.weight));
            }
            return state;
        }
        public void Dispose() { defaults.Clear(); current.Clear(); }
    }

    /// <summary>
    /// Offers only the shared stack; Unity's VolumeManager also has Update, CreateStack and volume
    /// registration, none of which exist here.
    /// </summary>
    public sealed class VolumeManager
    {
        static VolumeManager inst;
        public static VolumeManager instance => inst ??= new VolumeManager();
        public VolumeStack stack { get; set; } = new VolumeStack();
    }
}
