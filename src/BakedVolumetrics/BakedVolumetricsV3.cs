/*
 * Ray-marches baked 3D volume textures as a post-processing effect before the stack. The renderer
 * sends camera matrices and shared floats to one property sheet and runs pass 0 for each volume.
 * Pass 1 folds each later result into a running total, held in temporary half-float targets that
 * are released as they are replaced.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace BakedVolumetrics
{
    /// <summary>
    /// The attribute binds these settings to BakedVolumetricsV3Renderer, runs it before the stack
    /// and lists it as Custom/BakedVolumetricsV3; its true argument allows it in the scene view.
    /// </summary>
    [Serializable]
    [PostProcess(typeof(BakedVolumetricsV3Renderer), PostProcessEvent.BeforeStack, "Custom/BakedVolumetricsV3", true)]
    public sealed class BakedVolumetricsV3 : PostProcessEffectSettings
    {
        /// <summary>
        /// Render swaps a null jitter texture for the black texture.
        /// </summary>
        [Header("Rendering")]
        public TextureParameter jitter = new TextureParameter { value = null };
        /// <summary>
        /// Density starts at zero; density, step size and jitter strength reach the shader
        /// unchanged.
        /// </summary>
        public FloatParameter density = new FloatParameter { value = 0.0f };
        public FloatParameter stepSize = new FloatParameter { value = 25f };
        public FloatParameter jitterStrength = new FloatParameter { value = 2f };

        /// <summary>
        /// A null volume array is also allowed; rendering then copies the source through after the
        /// shared properties are set.
        /// </summary>
        [Header("Volume")]
        public BakedVolumetricsV3VolumeArrayParameter volumes = new BakedVolumetricsV3VolumeArrayParameter { value = null };
    }

    public sealed class BakedVolumetricsV3Renderer : PostProcessEffectRenderer<BakedVolumetricsV3>
    {
        public override void Render(PostProcessRenderContext context)
        {
            PropertySheet propertySheet = context.propertySheets.Get(Shader.Find("Hidden/BakedVolumetricsV3"));

            // GetGPUProjectionMatrix adapts the projection to the graphics API; true asks for the
            // render-into-texture form, whose inverse becomes ClipToView.
            Matrix4x4 inverseProj =
                GL.GetGPUProjectionMatrix(context.camera.projectionMatrix, true).inverse;
            Matrix4x4 proj =
                GL.GetGPUProjectionMatrix(context.camera.projectionMatrix, false);
            Matrix4x4 view =
                context.camera.worldToCameraMatrix;
            // This product uses the false form; only its inverse is sent, as ViewProjInv.
            Matrix4x4 viewProj = proj * view;

            propertySheet.properties.SetMatrix(ShaderIDs.ClipToView, inverseProj);
            propertySheet.properties.SetMatrix(ShaderIDs.ViewProjInv, viewProj.inverse);

            propertySheet.properties.SetFloat(ShaderIDs.VolumeDensity, settings.density);
            propertySheet.properties.SetFloat(ShaderIDs.RaymarchStepSize, settings.stepSize);
            propertySheet.properties.SetFloat(ShaderIDs.RaymarchJitterStrength, settings.jitterStrength);

            Texture jitter = settings.jitter.value == null ? RuntimeUtilities.blackTexture : settings.jitter.value;
            propertySheet.properties.SetTexture(ShaderIDs.JitterTexture, jitter);

            if (settings.volumes.value == null)
            {
                RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination);
                return;
            }
            // accumulationRT holds the total so far and tempRT this volume's result. With three
            // volumes: A first; then B and A combine into C; then D and C combine into E. Replaced
            // targets are released, so at most three exist at once, and E is copied out and then
            // released.
            RenderTexture accumulationRT = null;
            RenderTexture tempRT = null;
            for (int i = 0; i < settings.volumes.value.Length; i++)
            {
                BakedVolumetricsV3SingleVolume volumeData = settings.volumes.value[i];

                // The integer resolution becomes floats with w set to zero; position and size also
                // widen to Vector4 with w zero.
                propertySheet.properties.SetVector(ShaderIDs.VolumeResolution, new Vector4(volumeData.volumeResolution.x, volumeData.volumeResolution.y, volumeData.volumeResolution.z, 0f));
                propertySheet.properties.SetVector(ShaderIDs.VolumePos, volumeData.volumePosition);
                propertySheet.properties.SetVector(ShaderIDs.VolumeSize, volumeData.volumeSize);


                // An entry without a texture samples a white 3D texture instead.
                Texture3D volume = volumeData.volume == null ? RuntimeUtilities.whiteTexture3D : volumeData.volume;
                propertySheet.properties.SetTexture(ShaderIDs.VolumeTexture, volume);

                tempRT = RenderTexture.GetTemporary(context.width, context.height, 0, RenderTextureFormat.ARGBHalf);
                // Pass 0 ray-marches this volume from the source into tempRT.
                RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, tempRT, propertySheet, 0);
                
                // For the second and later volumes, pass 1 runs with the accumulated result bound as
                // _PrevFogColor and combines it with this volume's result.
                if (i > 0)
                {
                    RenderTexture combinedRT = RenderTexture.GetTemporary(context.width, context.height, 0, RenderTextureFormat.ARGBHalf);
                    propertySheet.properties.SetTexture("_PrevFogColor", accumulationRT);
                    RuntimeUtilities.BlitFullscreenTriangle(context.command, tempRT, combinedRT, propertySheet, 1);
                    // Both inputs are released once combinedRT holds their combination.
                    RenderTexture.ReleaseTemporary(accumulationRT);
                    RenderTexture.ReleaseTemporary(tempRT);
                    tempRT = combinedRT;
                }
                // On the first volume this takes the pass-0 output as the total.
                accumulationRT = tempRT;
            }
            // Null here means the array was empty, so the source is copied through.
            if (accumulationRT != null)
            {
                RuntimeUtilities.BlitFullscreenTriangle(context.command, accumulationRT, context.destination);
            }
            else
            {
                RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination);
            }
            RenderTexture.ReleaseTemporary(accumulationRT);
        }
    }

    /// <summary>
    /// One volume's 3D texture, plus the resolution, position and size sent with it.
    /// </summary>
    [Serializable]
    public sealed class BakedVolumetricsV3SingleVolume
    {
        public Texture3D volume;
        public Vector3Int volumeResolution;
        public Vector3 volumePosition;
        public Vector3 volumeSize;
    }

    /// <summary>
    /// Concrete subclass that gives the generic ParameterOverride a serializable type for the
    /// volume array.
    /// </summary>
    [Serializable]
    public sealed class BakedVolumetricsV3VolumeArrayParameter : ParameterOverride<BakedVolumetricsV3SingleVolume[]>
    {
    }
}
