/*
 * Checks achievements in two ways. One test gives an achievement directly and reads it back twice:
 * from the Steam user stats under its API name, and from the game's own query. The other test
 * earns the painting achievement by sending trigger messages to the painting and letting simulated
 * time pass. Every test first runs the game's start-up and clears earlier achievements, so the
 * "not held yet" checks do not depend on the order in which tests run.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
    // The game's start (the on-load methods run to the end), then no achievement yet.
    static void StartGame()
    {
        LocalizationTests.StartGame();
        AchievementsManager.ResetAchivements();
    }

    [Fact]
    public void GivenAchievementIsSetInSteamAndReadBack()
    {
        StartGame();
        Assert.False(AchievementsManager.HasAchievement(Achievements.All_Achievements.Cold_Fire));
        AchievementsManager.GiveAchievement(Achievements.All_Achievements.Cold_Fire);
        SteamUserStats.GetAchievement("COLD_FIRE", out bool achieved);
        Assert.True(achieved);
        Assert.True(AchievementsManager.HasAchievement(Achievements.All_Achievements.Cold_Fire));
    }

    [Fact]
    public void LookingAtThePaintingLongEnoughGivesItsAchievement()
    {
        StartGame();
        FirstScene.Build();
        var playerCollider = FirstScene.Player.GetComponent<Collider>();
        // The painting's trigger handlers are handed this collider, so a capsule is added when the
        // player has none.
        if (playerCollider == null) playerCollider = FirstScene.Player.AddComponent<CapsuleCollider>();
        var camera = PlayerData.instace.playerCameraTransform;
        var painting = new GameObject("Painting", typeof(BoxCollider));
        // The painting is placed 4 units straight ahead along the camera's forward, so the player
        // is looking at it.
        painting.transform.position = camera.position + camera.forward * 4f;
        painting.AddComponent<PaintingAchivement>();

        // On the first visit the player stays 3 s in the trigger and then leaves, and the
        // achievement must still be missing.
        painting.SendMessage("OnTriggerEnter", playerCollider);
        EngineLoop.Run(3f);
        painting.SendMessage("OnTriggerExit", playerCollider);
        EngineLoop.Run(3f);
        Assert.False(AchievementsManager.HasAchievement(Achievements.All_Achievements.Schjerfbeck));

        // On the second visit 5.5 s is enough to earn the achievement, and the component is then
        // expected to remove itself, so GetComponent returns null.
        painting.SendMessage("OnTriggerEnter", playerCollider);
        EngineLoop.Run(5.5f);
        Assert.True(AchievementsManager.HasAchievement(Achievements.All_Achievements.Schjerfbeck));
        Assert.Null(painting.GetComponent<PaintingAchivement>());
    }
}
