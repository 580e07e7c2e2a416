// Stand-in for UnityEngine.Rendering.Universal (URP): the post-processing volume components with their parameters, renderer passes/features and camera data; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public interface IPostProcessComponent
    {
        bool IsActive();
        bool IsTileCompatible();
    }

    public sealed class UniversalRenderPipeline { }

    public enum RenderPassEvent
    {
        BeforeRendering = 0, BeforeRenderingShadows = 50, AfterRenderingShadows = 100, BeforeRenderingPrePasses = 150, AfterRenderingPrePasses = 200,
        BeforeRenderingGbuffer = 210, AfterRenderingGbuffer = 220, BeforeRenderingDeferredLights = 230, AfterRenderingDeferredLights = 240,
        BeforeRenderingOpaques = 250, AfterRenderingOpaques = 300, BeforeRenderingSkybox = 350, AfterRenderingSkybox = 400,
        BeforeRenderingTransparents = 450, AfterRenderingTransparents = 500, BeforeRenderingPostProcessing = 550, AfterRenderingPostProcessing = 600,
        AfterRendering = 1000,
    }

    public sealed class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderPostProcessing { get; set; }
    }

    public abstract class ScriptableRenderer
    {
        /// <summary>
        /// This is always the camera target here, while in URP it gives the renderer's current
        /// color target, which can be an intermediate texture rather than the camera's own target.
        /// </summary>
        public RenderTargetIdentifier cameraColorTarget { get; } = new RenderTargetIdentifier(BuiltinRenderTextureType.CameraTarget);
    }

    public struct CameraData
    {
        public ScriptableRenderer renderer;
        public RenderTextureDescriptor cameraTargetDescriptor;
    }

    public struct RenderingData
    {
        public CameraData cameraData;
    }

    public abstract class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; } = RenderPassEvent.AfterRenderingOpaques;
        public virtual void OnCameraSetup(CommandBuffer cmd, ref RenderingData renderingData) { }
        public abstract void Execute(ScriptableRenderContext context, ref RenderingData renderingData);
        public virtual void OnCameraCleanup(CommandBuffer cmd) { }
        public void Blit(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, Material material = null, int passIndex = 0)
            => cmd.Blit(source, destination, material, passIndex);
    }

    public abstract class ScriptableRendererFeature : ScriptableObject, IDisposable
    {
        public abstract void Create();
        public abstract void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData);
        protected virtual void Dispose(bool disposing) { }
        public void Dispose() => Dispose(true);
    }

    public enum TonemappingMode { None = 0, Neutral = 1, ACES = 2 }
    public enum FilmGrainLookup { Thin1 = 0, Thin2 = 1, Medium1 = 2, Medium2 = 3, Medium3 = 4, Medium4 = 5, Medium5 = 6, Medium6 = 7, Large01 = 8, Large02 = 9, Custom = 10 }
    public enum DepthOfFieldMode { Off = 0, Gaussian = 1, Bokeh = 2 }
    public sealed class TonemappingModeParameter : VolumeParameter<TonemappingMode> { public TonemappingModeParameter(TonemappingMode value, bool overrideState = false) : base(value, overrideState) { } }
    public sealed class FilmGrainLookupParameter : VolumeParameter<FilmGrainLookup> { public FilmGrainLookupParameter(FilmGrainLookup value, bool overrideState = false) : base(value, overrideState) { } }
    public sealed class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode> { public DepthOfFieldModeParameter(DepthOfFieldMode value, bool overrideState = false) : base(value, overrideState) { } }

    public sealed class Bloom : VolumeComponent, IPostProcessComponent
    {
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => false;
    }

    public sealed class ChromaticAberration : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => false;
    }

    public sealed class ColorAdjustments : VolumeComponent, IPostProcessComponent
    {
        public FloatParameter postExposure = new FloatParameter(0f);
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public ColorParameter colorFilter = new ColorParameter(Color.white, true, false, true);
        public ClampedFloatParameter hueShift = new ClampedFloatParameter(0f, -180f, 180f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
        public bool IsActive() => postExposure.value != 0f || contrast.value != 0f || colorFilter != Color.white || hueShift != 0f || saturation != 0f;
        public bool IsTileCompatible() => true;
    }

    public sealed class DepthOfField : VolumeComponent, IPostProcessComponent
    {
        public DepthOfFieldModeParameter mode = new DepthOfFieldModeParameter(DepthOfFieldMode.Off);
        public bool IsActive() => mode.value != DepthOfFieldMode.Off;
        public bool IsTileCompatible() => false;
    }

    public sealed class FilmGrain : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => true;
    }

    public sealed class LensDistortion : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, -1f, 1f);
        public bool IsActive() => Mathf.Abs(intensity.value) > 0f;
        public bool IsTileCompatible() => false;
    }

    public sealed class LiftGammaGain : VolumeComponent, IPostProcessComponent
    {
        public Vector4Parameter lift = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
        public Vector4Parameter gamma = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
        public Vector4Parameter gain = new Vector4Parameter(new Vector4(1f, 1f, 1f, 0f));
        public bool IsActive() { var d = new Vector4(1f, 1f, 1f, 0f); return lift.value != d || gamma.value != d || gain.value != d; }
        public bool IsTileCompatible() => true;
    }

    public sealed class MotionBlur : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => false;
    }

    public sealed class PaniniProjection : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter distance = new ClampedFloatParameter(0f, 0f, 1f);
        public bool IsActive() => distance.value > 0f;
        public bool IsTileCompatible() => false;
    }

    public sealed class Tonemapping : VolumeComponent, IPostProcessComponent
    {
        public TonemappingModeParameter mode = new TonemappingModeParameter(TonemappingMode.None);
        public bool IsActive() => mode.value != TonemappingMode.None;
        public bool IsTileCompatible() => true;
    }

    public sealed class Vignette : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public bool IsActive() => intensity.value > 0f;
        public bool IsTileCompatible() => true;
    }

    public sealed class WhiteBalance : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter temperature = new ClampedFloatParameter(0f, -100f, 100f);
        public ClampedFloatParameter tint = new ClampedFloatParameter(0f, -100f, 100f);
        public bool IsActive() => temperature.value != 0f || tint.value != 0f;
        public bool IsTileCompatible() => true;
    }
}
