/*
 * Settings for the BakedVolumetricsV4 post-processing effect, registered like V3 before the stack
 * as Custom/BakedVolumetricsV4 and allowed in the scene view. It carries jitter, density, step
 * size and jitter strength with V3's defaults, but no volume array.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Rendering.PostProcessing;

namespace BakedVolumetrics
{
    [Serializable]
    [PostProcess(typeof(BakedVolumetricsV4Renderer), PostProcessEvent.BeforeStack, "Custom/BakedVolumetricsV4", true)]
    public sealed class BakedVolumetricsV4 : PostProcessEffectSettings
    {
        public TextureParameter jitter = new TextureParameter { value = null };
        public FloatParameter density = new FloatParameter { value = 0.0f };
        public FloatParameter stepSize = new FloatParameter { value = 25f };
        public FloatParameter jitterStrength = new FloatParameter { value = 2f };
    }

    public sealed class BakedVolumetricsV4Renderer : PostProcessEffectRenderer<BakedVolumetricsV4>
    {
        public override void Render(PostProcessRenderContext context)
        {

        }
    }
}
