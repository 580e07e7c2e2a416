// Replacement for Unity-Baked-Volumetrics' ShaderIDs: the property ids the baked volumetrics pass sets on its material.
using UnityEngine;

namespace BakedVolumetrics
{
    public static class ShaderIDs
    {
        public static readonly int ClipToView = Shader.PropertyToID("_ClipToView");
        public static readonly int ViewProjInv = Shader.PropertyToID("_ViewProjInv");
        public static readonly int VolumeDensity = Shader.PropertyToID("_VolumeDensity");
        public static readonly int RaymarchStepSize = Shader.PropertyToID("_RaymarchStepSize");
        public static readonly int RaymarchJitterStrength = Shader.PropertyToID("_RaymarchJitterStrength");
        public static readonly int JitterTexture = Shader.PropertyToID("_JitterTexture");
        public static readonly int VolumeResolution = Shader.PropertyToID("_VolumeResolution");
        public static readonly int VolumePos = Shader.PropertyToID("_VolumePos");
        public static readonly int VolumeSize = Shader.PropertyToID("_VolumeSize");
        public static readonly int VolumeTexture = Shader.PropertyToID("_VolumeTexture");
    }
}
