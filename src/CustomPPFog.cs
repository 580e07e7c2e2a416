using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Volume override for the custom post-process fog: the distance where it starts, how fast it
/// thickens, and its colour. FogController and DarknessController drive it.
/// </summary>
[Serializable, VolumeComponentMenuForRenderPipeline("Custom/CustomPPFog", typeof(UniversalRenderPipeline))]
public class CustomPPFog : VolumeComponent
{
    public FloatParameter FogDistance = new FloatParameter(0.0f, true);
    public FloatParameter FogFalloff = new FloatParameter(0.0f, true);

    public ColorParameter fogColor = new ColorParameter(Color.white, true);
}
