using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Renderer feature of the vertical smudge screen effect. Its state is static so gameplay code
/// (RecursiveSpaceRespawnSystem, VerticalSmudgeManager) can drive it without a reference to the
/// renderer asset: SetForceEnabled switches it on, SetSmudgeStrength sets the strength (0-1).
/// </summary>
public class VerticalSmudgeFeature : ScriptableRendererFeature
{
    private static bool forceEnabled;
    private static float smudgeStrength;

    public static void SetForceEnabled(bool enabled)
    {
        forceEnabled = enabled;
    }

    public static void SetSmudgeStrength(float strength)
    {
        smudgeStrength = strength;
    }

    public static float GetCurrentStrength()
    {
        return smudgeStrength;
    }

    public override void Create()
    {
    }

    /// <summary>
    /// The smudge is drawn only while forced on with a strength above zero; this build has no
    /// smudge pass to queue.
    /// </summary>
    public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
    {
    }
}
