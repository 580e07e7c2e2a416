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
        Assert.Equal(Mathf.Lerp(1f, 0.275f, consumed * 2.5f), PlayerSpeed.GetAdjusterValue("DarknessController"), 0.001f);
        FMODUnity.RuntimeManager.StudioSystem.getParameterByName(DarknessController.FOREST_DARKNESS_PARAM, out float parameter);
        Assert.Equal(consumed, parameter);

        darkness.AddLight();
        EngineLoop.Run(0.2f);
        Assert.Equal(0f, darkness.amountConsumed);
        darkness.RemoveLight();
        EngineLoop.Run(1.9f);
        Assert.Equal(0, deaths);

        EngineLoop.Run(0.3f);
        Assert.Equal(1, deaths);
        Assert.False(darkness.DarknessActive);
        Assert.Equal(0f, darkness.amountConsumed);
        Assert.False(PlayerSpeed.HasAdjuster("DarknessController"));
        Assert.True(Worlds.Loaded("Hospital_Gameplay"));
    }
}
