/*
 * Exercises two hazards in the built start scene. The first is a death trap whose colliders and
 * log lines follow a timed cycle of wind-up, active and recovery. The second is a water monster
 * that must keep chasing after the player leaves and re-enters its trigger. Trigger events are
 * sent with SendMessage, and time advances in chunks just past each phase length. The trap test
 * reads the shared Logs list to see which phase ran, and clears it before any span whose entries
 * it counts.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    [Fact]
    public void TheDeathTrapCyclesWindUpActiveRecoveryAndKillsOnlyWhileActive()
    {
        Worlds.ResetSceneController();
        FirstScene.Build();
        // The quarry zone decides which save state the respawn after death uses.
        RespawnManager.Instance.SetCurrentZone(SaveStateType.Quarry);
        var trapObject = new GameObject("DeathTrap");
        // Built inactive so that all three colliders are assigned before the trap starts its
        // cycle.
        trapObject.SetActive(false);
        var trap = trapObject.AddComponent<DeathTrapController>();
        trap.deathCollider = new GameObject("DeathCollider");
        trap.tempWindUpCollider = new GameObject("WindUp");
        trap.tempRecoveryCollider = new GameObject("Recovery");
        trapObject.SetActive(true);
        EngineLoop.Step();

        Assert.Contains("Winding up...", Logs);
        Assert.False(trap.deathCollider.activeSelf);
        Assert.True(trap.tempWindUpCollider.activeSelf);
        // During wind-up, a death check must not kill the player.
        trap.CheckIfPlayerDies();
        Assert.DoesNotContain("DIED", Logs);

        // Each phase lasts about one second, so each 1.05 s span lands just inside the next phase.
        EngineLoop.Run(1.05f);
        Assert.Contains("ACTIVE", Logs);
        Assert.True(trap.deathCollider.activeSelf);
        Assert.False(trap.tempWindUpCollider.activeSelf);
        trap.CheckIfPlayerDies();
        Assert.Contains("DIED", Logs);
        // Respawned at the current save state (the quarry's).
        Assert.True(Vector3.Distance(new Vector3(0f, 0f, -40f), FirstScene.Player.transform.position) < 0.05f);

        EngineLoop.Run(1.05f);
        Assert.Contains("Recovering...", Logs);
        Assert.False(trap.deathCollider.activeSelf);
        Assert.True(trap.tempRecoveryCollider.activeSelf);

        // Logs is cleared so the next assertion sees only the wind-up that starts the new cycle.
        Logs.Clear();
        EngineLoop.Run(1.05f);
        Assert.Contains("Winding up...", Logs);

        // Switched off and on mid wind-up, it runs one cycle, not two.
        EngineLoop.Run(0.5f);
        // The trap is 0.5 s into a wind-up here. Seeing exactly one ACTIVE in the next 0.9 s shows
        // that the off-and-on toggle left a single running cycle.
        Logs.Clear();
        trap.ToggleTrapActive(false);
        trap.ToggleTrapActive(true);
        EngineLoop.Run(0.9f);
        Assert.Single(Logs, l => l == "ACTIVE");
    }

    [Fact]
    public void TheWaterMonsterStopsSinkingWhenThePlayerReentersTheWater()
    {
        FirstScene.Build();
        EngineLoop.Step();
        var water = new GameObject("Water");
        // Built inactive so every field is set before the script's Awake.
        water.SetActive(false);
        var box = water.AddComponent<BoxCollider>();
        box.size = new Vector3(100f, 20f, 100f);
        water.transform.position = new Vector3(0f, -5f, 0f);
        var monster = new GameObject("WaterMonster");
        var script = water.AddComponent<WaterMonsterScript>();
        Set(script, "monsterAudio", monster.AddComponent<AudioSource>());
        Set(script, "monsterColl", monster.AddComponent<SphereCollider>());
        Set(script, "waterMonster", monster);
        Set(script, "monsterSpawnDistance", 10f);
        Set(script, "spawnDepth", 2f);
        Set(script, "chaseSpeed", 1f);
        Set(script, "idleTimer", 60f);
        water.SetActive(true);
        // A collider is added only if the built player has none, so the trigger messages have a
        // collider to pass.
        var player = FirstScene.Player.GetComponent<Collider>() ?? FirstScene.Player.AddComponent<CapsuleCollider>();
        EngineLoop.Step();

        script.SendMessage("OnTriggerEnter", player);
        EngineLoop.Run(1f);
        script.SendMessage("OnTriggerExit", player);
        EngineLoop.Run(0.5f);
        script.SendMessage("OnTriggerEnter", player);
        EngineLoop.Run(10f);
        // Ten seconds after re-entry the monster must be within 20 units of the player.
        Assert.True(Vector3.Distance(FirstScene.Player.transform.position, monster.transform.position) < 20f);
    }
}
