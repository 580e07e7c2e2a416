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
        Set(effect, "curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        effect.volume = volume;
        EngineLoop.Step();

        effect.TriggerTimeStop(1f, 0.1f, 2f);
        EngineLoop.Run(0.5f);
        Assert.Equal(Mathf.Lerp(1f, 0.1f, 0.6f), Time.timeScale, 0.01f);
        Assert.Equal(0.55f, music.pitch, 0.01f);
        Assert.Equal(-50f, colour.saturation.value, 1f);

        EngineLoop.Run(0.6f);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(0.1f, music.pitch);
        EngineLoop.Run(1.8f);
        Assert.Equal(0.1f, Time.timeScale);

        EngineLoop.Run(1.4f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, music.pitch);
        Assert.Equal(0f, colour.saturation.value);
    }
}
