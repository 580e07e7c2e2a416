/*
 * Volume settings for a custom Universal pipeline post effect; PrincessPass reads them from the
 * volume stack each frame to set its material.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

[Serializable, VolumeComponentMenuForRenderPipeline("Custom/PrincessLight", typeof(UniversalRenderPipeline))]
public class PrincessLight : VolumeComponent, IPostProcessComponent
{
    /// <summary>
    /// With opacity at its default of 0 this returns false, so the pass skips its blits until a
    /// volume raises opacity.
    /// </summary>
    public bool IsActive() => opacity.value > 0.0f;
    
    public bool IsTileCompatible() => true;
    
    public ClampedFloatParameter opacity = new ClampedFloatParameter(0.0f, 0.0f, 1.0f, true);
    public FloatParameter MaskOffset = new FloatParameter(0.0f, true);
    public FloatParameter MaskFalloff = new FloatParameter(0.0f, true);
    
    public ColorParameter LightColor = new ColorParameter(Color.white, false);
}
