/*
 * Checks two lighting features. The first is darkness that gradually consumes an unlit player,
 * slows them, feeds an FMOD parameter, and finally kills and respawns them. The second is a
 * trigger that blends the scene's directional light into a target light. Both are driven by
 * SendMessage trigger entries and timed EngineLoop.Run spans. The darkness test first clears the
 * scene controller and the speed adjusters, both of which are static state.
 */
using UnityEngine;
using Xunit;

public class LightTests : GameTest
{
    [Fact]
    public void DarknessConsumesAnUnlitPlayerAndRespawnsThem()
    {
        Worlds.ResetSceneController();
        PlayerSpeed.ClearAllAdjusters();
        FirstScene.Build();
        var player = FirstScene.Player.GetComponent<Collider>();
        var darkness = new GameObject("Darkness").AddComponent<DarknessController>();
        Set(darkness, "useTendrils", false);
        Set(darkness, "updateForestParameter", true);
        int deaths = 0;
        darkness.onDeath.AddListener(() => deaths++);
        var zone = new GameObject("Forest", typeof(BoxCollider)).AddComponent<DarknessTrigger>();
        EngineLoop.Step();

        zone.SendMessage("OnTriggerEnter", player);
        Assert.Contains("DARKNESS ENABLED", Logs);
        EngineLoop.Run(1.2f);
        float consumed = darkness.amountConsumed;
        Assert.InRange(consumed, 0.1f, 0.3f);
        // The speed factor is Lerp(1, 0.275, consumed × 2.5). For example, consumed 0.2 gives t =
        // 0.5 and a factor of 0.6375. Lerp clamps t, so any value of 0.4 or more gives 0.275.
        Assert.Equal(Mathf.Lerp(1f, 0.275f, consumed * 2.5f), PlayerSpeed.GetAdjusterValue("DarknessController"), 0.001f);
        FMODUnity.RuntimeManager.StudioSystem.getParameterByName(DarknessController.FOREST_DARKNESS_PARAM, out float parameter);
        Assert.Equal(consumed, parameter);

        // Adding a light brings consumption to 0 within 0.2 s. Once the light is removed, the
        // player survives 1.9 s but has died by 2.2 s.
        darkness.AddLight();
        EngineLoop.Run(0.2f);
        Assert.Equal(0f, darkness.amountConsumed);
        darkness.RemoveLight();
        EngineLoop.Run(1.9f);
        Assert.Equal(0, deaths);

        EngineLoop.Run(0.3f);
        Assert.Equal(1, deaths);
        // The death ends the darkness, zeroes consumption, removes the speed adjuster and loads
        // Hospital_Gameplay.
        Assert.False(darkness.DarknessActive);
        Assert.Equal(0f, darkness.amountConsumed);
        Assert.False(PlayerSpeed.HasAdjuster("DarknessController"));
        Assert.True(Worlds.Loaded("Hospital_Gameplay"));
    }

    [Fact]
    public void DirectionalLightTriggerMovesTheSceneLightToTheTargetOverItsTime()
    {
        var sun = new GameObject("Sun").AddComponent<Light>();
        sun.type = LightType.Directional;
        var target = new GameObject("Target").AddComponent<Light>();
        target.type = LightType.Directional;
        // The disabled target light supplies the colour, intensity and rotation the sun should
        // reach.
        target.enabled = false;
        target.color = Color.red;
        target.intensity = 3f;
        target.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        var trigger = new GameObject("Trigger", typeof(BoxCollider)).AddComponent<AmbientLightChangeTrigger>();
        Set(trigger, "changeDirectionalLight", true);
        Set(trigger, "directionalLight", target);
        Set(trigger, "directionalLightTransitionTime", 1f);
        EngineLoop.Step();

        // A new collider tagged Player enters the trigger.
        trigger.SendMessage("OnTriggerEnter", new GameObject("Player", typeof(BoxCollider)) { tag = "Player" }.GetComponent<Collider>());
        EngineLoop.Run(0.5f);
        // Halfway through the one-second blend, green has fallen from the default white's 1 to
        // 0.5, and intensity has risen from the default 1 to 2, halfway to 3.
        Assert.Equal(0.5f, sun.color.g, 0.02f);
        Assert.Equal(2f, sun.intensity, 0.05f);
        EngineLoop.Run(0.6f);
        Assert.Equal(Color.red, sun.color);
        Assert.Equal(3f, sun.intensity, 0.001f);
        Assert.True(Quaternion.Angle(target.transform.rotation, sun.transform.rotation) < 0.1f);
    }
}
