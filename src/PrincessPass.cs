/*
 * Runs just before post-processing. OnCameraSetup allocates a temporary texture matching the
 * camera target. Execute pushes the PrincessLight volume values into the SG_PrincessLight material
 * and draws the camera color through it. OnCameraCleanup frees the texture.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

internal class PrincessPass : ScriptableRenderPass
{
    private Material _mat;
    private RenderTargetIdentifier src;
    private RenderTargetIdentifier princess;
    
    /// <summary>
    /// The ID is derived from the shader name, but it only serves as the key shared by
    /// GetTemporaryRT and ReleaseTemporaryRT.
    /// </summary>
    private int princessID = Shader.PropertyToID("Shader Graphs/SG_PrincessLight");
    
    public PrincessPass()
    {
        if (!_mat)
        {
            _mat = CoreUtils.CreateEngineMaterial("Shader Graphs/SG_PrincessLight");
        }
        renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing;
    }

    public override void OnCameraSetup(CommandBuffer cmd, ref RenderingData renderingData)
    {
        RenderTextureDescriptor desc = renderingData.cameraData.cameraTargetDescriptor;
        src = renderingData.cameraData.renderer.cameraColorTarget;
        
        cmd.GetTemporaryRT(princessID, desc, FilterMode.Point);
        princess = new RenderTargetIdentifier(princessID);
    }

    public override void Execute(ScriptableRenderContext context, ref RenderingData render)
    {
        var cmd = CommandBufferPool.Get("PrincessLightRenderFeature");
        
        var active = VolumeManager.instance.stack.GetComponent<PrincessLight>();

        // When opacity is 0 nothing is drawn, but the empty command buffer is still executed and
        // returned to the pool.
        if (active.IsActive())
        {
            _mat.SetColor("_LightColor", active.LightColor);
            _mat.SetFloat("_opacity", active.opacity);
            _mat.SetFloat("_MaskOffset", active.MaskOffset);
            _mat.SetFloat("_MaskFalloff", active.MaskFalloff);
            
            // The effect renders into the temporary texture first. A second blit with no material
            // then copies the result back, so later passes see it in the camera target.
            Blit(cmd, src, princess, _mat, 0);
            Blit(cmd, princess, src, null, 0);
        }
        context.ExecuteCommandBuffer(cmd);
        CommandBufferPool.Release(cmd);
    }

    public override void OnCameraCleanup(CommandBuffer cmd)
    {
        cmd.ReleaseTemporaryRT(princessID);
    }
}
