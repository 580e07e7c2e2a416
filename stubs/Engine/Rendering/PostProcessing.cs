// Stand-in for UnityEngine.Rendering.PostProcessing (post-processing stack v2): effect settings with their parameter overrides, effect renderers and the render context; nothing is drawn.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { BeforeTransparent = 0, BeforeStack = 1, AfterStack = 2 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer; this.eventType = eventType; this.menuItem = menuItem; this.allowInSceneView = allowInSceneView;
        }
    }

    public abstract class ParameterOverride
    {
        public bool overrideState;
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public ParameterOverride() : this(default, false) { }
        public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
    }

    public abstract class PostProcessEffectRenderer
    {
        public abstract void Render(PostProcessRenderContext context);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }
    }

    public sealed class PropertySheet
    {
        internal PropertySheet(Material material) { this.material = material; properties = new MaterialPropertyBlock(); }
        public MaterialPropertyBlock properties { get; }
        public Material material { get; }
    }

    public sealed class PropertySheetFactory
    {
        readonly System.Collections.Generic.Dictionary<Shader, PropertySheet> sheets = new System.Collections.Generic.Dictionary<Shader, PropertySheet>();
        public PropertySheet Get(Shader shader)
        {
            if (!sheets.TryGetValue(shader, out var sheet)) sheets[shader] = sheet = new PropertySheet(new Material(shader));
            return sheet;
        }
    }

    public sealed class PostProcessRenderContext
    {
        public Camera camera { get; set; }
        public CommandBuffer command { get; set; } = new CommandBuffer();
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public PropertySheetFactory propertySheets { get; set; } = new PropertySheetFactory();
    }

    public static class RuntimeUtilities
    {
        static Texture2D black;
        static Texture3D white3D;
        public static Texture2D blackTexture => black ??= Texture2D.blackTexture;
        public static Texture3D whiteTexture3D => white3D ??= Solid3D(new Color(1f, 1f, 1f, 1f), "White Texture 3D");
        static Texture3D Solid3D(Color c, string n)
        {
            var t = new Texture3D(1, 1, 1, TextureFormat.ARGB32, false) { name = n };
            t.SetPixels(new[] { c });
            return t;
        }
        /// <summary>
        /// Both overloads have empty bodies, so nothing is recorded into cmd, unlike the
        /// post-processing library, which records a fullscreen draw into the command buffer.
        /// </summary>
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false) { }
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, bool clear = false) { }
    }
}
