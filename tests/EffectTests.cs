/*
 * Play-mode tests for the screen effects. Each test builds the objects an effect needs and wires
 * its fields. It then advances the engine with EngineLoop and checks the values the effect writes
 * to time scale, audio pitch, volume overrides or mesh vertices. Components that must see their
 * fields when they wake are added to inactive objects and activated after wiring.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void TimeStopSlowsTimeAndPitchHoldsInRealTimeThenEasesBack()
    {
        FirstScene.Build();
        var music = new GameObject("Music").AddComponent<AudioSource>();
        var volume = new GameObject("Volume").AddComponent<Volume>();
        var colour = volume.profile.Add<ColorAdjustments>();
        var effect = volume.gameObject.AddComponent<EffectTimeStop>();
        // A linear 0-to-1 curve, so the expected values below can be written as straight lerps
        // between 1 and 0.1.
        Set(effect, "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        effect.volume = volume;
        EngineLoop.Step();

        effect.TriggerTimeStop(1f, 0.1f, 2f);
        EngineLoop.Run(0.5f);
        // Half a second in, the time scale is 60% of the way from 1 to 0.1, that is 1 - 0.9 * 0.6
        // = 0.46. Pitch is exactly halfway (0.55) and saturation sits at -50, so pitch and time
        // scale are checked against different progress.
        Assert.Equal(Mathf.Lerp(1f, 0.1f, 0.6f), Time.timeScale, 0.01f);
        Assert.Equal(0.55f, music.pitch, 0.01f);
        Assert.Equal(-50f, colour.saturation.value, 1f);

        // By 1.1 s both time scale and pitch have reached 0.1, and at 2.9 s the time scale is
        // still held there.
        EngineLoop.Run(0.6f);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(0.1f, music.pitch);
        EngineLoop.Run(1.8f);
        Assert.Equal(0.1f, Time.timeScale);

        // By 4.3 s time scale, pitch and saturation are back to 1, 1 and 0.
        EngineLoop.Run(1.4f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, music.pitch);
        Assert.Equal(0f, colour.saturation.value);

        // Switched off mid-effect, it restores time and can be triggered again.
        effect.TriggerTimeStop(1f, 0.1f, 2f);
        EngineLoop.Run(0.5f);
        // Deactivating the object must put the time scale back to 1 at once, before any frame is
        // stepped.
        effect.gameObject.SetActive(false);
        Assert.Equal(1f, Time.timeScale);
        effect.gameObject.SetActive(true);
        effect.TriggerTimeStop(1f, 0.1f, 2f);
        EngineLoop.Run(1.1f);
        Assert.Equal(0.1f, Time.timeScale);
    }

    [Fact]
    public void DemorphingAlongAStraightSplineLeavesAMovedMeshInPlace()
    {
        var filter = new GameObject("Mesh").AddComponent<MeshFilter>();
        filter.transform.position = new Vector3(10, 0, 0);
        // Vertices 1 and 2 sit at local (1,0,0) and (0,1,0), so with the object at x = 10 their
        // world positions are (11,0,0) and (10,1,0). A spline that starts at the object's own
        // position and runs straight along z must leave them there.
        filter.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
        var start = new GameObject("Start").transform;
        start.position = new Vector3(10, 0, 0);
        var end = new GameObject("End").transform;
        end.position = new Vector3(10, 0, 5);
        var demorph = filter.gameObject.AddComponent<MeshDemorphing>();
        demorph.meshFilter = filter;
        demorph.splinePoints = new[] { start, end };
        EngineLoop.Step();

        demorph.DemorphToSpline();
        var vertices = filter.mesh.vertices;
        Assert.Equal(new Vector3(11, 0, 0), filter.transform.TransformPoint(vertices[1]));
        Assert.Equal(new Vector3(10, 1, 0), filter.transform.TransformPoint(vertices[2]));
    }

    [Fact]
    public void FogColourIsMidGreyHalfwayThroughAOneSecondWhiteToBlackFade()
    {
        var profile = ScriptableObject.CreateInstance<VolumeProfile>();
        var fog = profile.Add<CustomPPFog>();
        var go = new GameObject("Fog");
        go.SetActive(false);
        var controller = go.AddComponent<FogController>();
        controller.profile = profile;
        go.SetActive(true);
        var action = new GameObject("FogAction").AddComponent<UpdateFogAction>();
        Set(action, "fogController", controller);
        Set(action, "time", 1f);
        action.set_new_fog_color = true;
        action.newFogColor = new ColorParameter(Color.black);

        action.UpdateFogValues();
        EngineLoop.Run(0.5f);
        // Half of the 1 s fade must give 0.5 on red and blue, within 0.02.
        Assert.Equal(0.5f, fog.fogColor.value.r, 0.02f);
        Assert.Equal(0.5f, fog.fogColor.value.b, 0.02f);
    }

    [Fact]
    public void PartyModeOnAllVolumesFlashesEveryVolumesGamma()
    {
        var volume = new GameObject("Global Volume").AddComponent<Volume>();
        var gain = volume.profile.Add<LiftGammaGain>();
        var go = new GameObject("Acid");
        go.SetActive(false);
        var acid = go.AddComponent<AcidTrip>();
        Set(acid, "useAllVolumes", true);
        acid.usePartymode = true;
        go.SetActive(true);

        EngineLoop.Run(0.5f);
        // Half a second of party mode must drive the gamma w channel to -1.
        Assert.Equal(-1f, gain.gamma.value.w);
    }
}
