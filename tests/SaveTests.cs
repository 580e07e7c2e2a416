/*
 * Checks saving, loading and respawning against the first scene's player rig. Each test stores a
 * save state through SaveManager, reloads PlayerPrefs and loads the save. It then checks which
 * worlds are loaded, where the player and the hospital respawn point end up, and what was logged.
 * xUnit makes a new instance for each test, so the constructor runs before every one and each
 * starts from a reset scene controller.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SaveTests : GameTest
{
    readonly Transform respawnPoint;

    // The player rig and managers, and the hospital's respawn teleport point as its scene would hold it.
    public SaveTests()
    {
        // The scene controller is reset before building, so worlds loaded by an earlier test don't
        // count as loaded here.
        Worlds.ResetSceneController();
        FirstScene.Build();
        var adjuster = new GameObject("RespawnTeleport").AddComponent<RespawnTeleportAdjuster>();
        adjuster.teleportPoint = new GameObject("Point");
        respawnPoint = adjuster.teleportPoint.transform;
        EngineLoop.Step();
    }

    /// <summary>
    /// Positions are compared within 5 cm, since the engine moves the player rather than setting it
    /// exactly.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"{expected} != {actual}");

    [Fact]
    public void LoadSaveReadsTheStoredKeyLoadsItsWorldsAndPlacesThePlayer()
    {
        SaveManager.Save(SaveStateType.Quarry);
        // PlayerPrefs is reloaded so the load works from the stored key.
        PlayerPrefs.Reload();
        SaveManager.LoadSave();
        EngineLoop.Run(0.1f);

        Assert.True(SceneController.IsWorldLoaded(Worlds.Load("Quarry")));
        Assert.True(SceneController.IsWorldLoaded(Worlds.Load("Hospital")));
        Assert.False(Worlds.Loaded("FirstForest_Gameplay"));
        Assert.Equal(SaveStateType.Quarry, RespawnManager.Instance.GetCurrentSaveStateType);
        // For Quarry, the hospital wake-up position is (0, 0, -40), and the respawn point moves
        // out to (300, -20, 150).
        AssertNear(new Vector3(0f, 0f, -40f), FirstScene.Player.transform.position);
        Assert.Equal(new Vector3(300f, -20f, 150f), respawnPoint.position);
        Assert.Equal(HospitalVariation.Chasm, HospitalVariationHandler.hospitalVariation);
    }

    /// <summary>
    /// Every SaveStateType value becomes one case of the theory below.
    /// </summary>
    public static TheoryData<SaveStateType> AllSaves => new(System.Enum.GetValues<SaveStateType>());

    [Theory, MemberData(nameof(AllSaves))]
    public void ContinueFromEverySavePointWakesUpInTheHospital(SaveStateType type)
    {
        SaveManager.Save(type);
        PlayerPrefs.Reload();
        SaveManager.LoadSave();
        EngineLoop.Run(0.1f);

        Assert.Equal(type, RespawnManager.Instance.GetCurrentSaveStateType);
        AssertNear(SaveManager.GetSaveState(type).hospitalPosition, FirstScene.Player.transform.position);
        // No "Could not" message may appear; one would mean some save type has no state to load.
        Assert.DoesNotContain(Logs, l => l.StartsWith("Could not"));
    }

    [Fact]
    public void LoadSaveWithoutASaveStartsTheFirstForest()
    {
        SaveManager.LoadSave();
        EngineLoop.Run(0.1f);

        Assert.True(SceneController.IsWorldLoaded(Worlds.Load("FirstForest")));
        Assert.Equal(SaveStateType.FirstForest_Start_of_game, RespawnManager.Instance.GetCurrentSaveStateType);
        // With nothing stored, LoadSave starts at FirstForest_Start_of_game and puts the respawn
        // point at (10, 0, 20).
        Assert.Equal(new Vector3(10f, 0f, 20f), respawnPoint.position);
    }

    [Fact]
    public void LoadSpecificSaveWithoutASaveStateLogsAndChangesNothing()
    {
        int scenes = UnityEngine.SceneManagement.SceneManager.sceneCount;
        // default is the enum's zero value, for which no save state exists. The load must log and
        // leave the scenes, the player and the stored save as they were.
        SaveManager.LoadSpecificSave(default);
        EngineLoop.Run(0.1f);

        Assert.Contains("Could not find Specific Save", Logs);
        Assert.Equal(scenes, UnityEngine.SceneManagement.SceneManager.sceneCount);
        AssertNear(Vector3.zero, FirstScene.Player.transform.position);
        Assert.False(SaveManager.HasSave());
    }

    [Fact]
    public void RespawnTriggerSavesAndRespawnsAfterTheFade()
    {
        // As after the first scene load (AchievementsManager.DoSetup), with no achievement owned yet.
        typeof(AchievementsManager).GetField("UseSteam", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
        // Achievements are cleared so the one checked at the end can only come from this respawn.
        AchievementsManager.ResetAchivements();
        var trigger = new GameObject("Death", typeof(BoxCollider)).AddComponent<RespawnTrigger>();
        Set(trigger, "saveState", SaveStateType.Quarry);
        Set(trigger, "hasFadeOut", true);
        int died = 0;
        Set(trigger, "OnDeath", new UnityEvent());
        Get<UnityEvent>(trigger, "OnDeath").AddListener(() => died++);

        // Entering the trigger fires OnDeath at once and freezes movement, while the save waits
        // for the fade: nothing is saved at 0.9 s, but it is by 1.1 s.
        trigger.SendMessage("OnTriggerEnter", FirstScene.Player.GetComponent<Collider>());
        Assert.Equal(1, died);
        Assert.False(PlayerData.instace.canMove);
        EngineLoop.Run(0.9f);
        Assert.DoesNotContain("Saved Quarry", Logs);

        EngineLoop.Run(0.2f);
        Assert.Contains("Saved Quarry", Logs);
        // Saving writes the save type as an int under SAVESTATE_KEY and records a game start time.
        Assert.Equal((int)SaveStateType.Quarry, PlayerPrefs.GetInt(SaveManager.SAVESTATE_KEY));
        Assert.True(PlayerPrefs.HasKey(SaveManager.GAME_START_TIME_KEY));
        AssertNear(new Vector3(0f, 0f, -40f), FirstScene.Player.transform.position);
        Assert.Equal(new Vector3(300f, -20f, 150f), respawnPoint.position);
        Assert.True(Worlds.Loaded("Hospital_Gameplay"));
        // The wake-up sequence: the eyelids open and the player stays still until it ends.
        Assert.True(Object.FindObjectOfType<EyelidsReferenceScript>().GetComponent<Animator>().GetBool("wakeUp"));
        Assert.False(PlayerData.instace.canMove);

        EngineLoop.Run(3.5f);
        // What_a_Curious_Feeling must be granted within 3.5 s after the wake-up starts.
        Assert.True(AchievementsManager.HasAchievement(Achievements.All_Achievements.What_a_Curious_Feeling));
    }

    [Fact]
    public void RespawnSwitchesTheHospitalVariation()
    {
        var handler = new GameObject("Hospital").AddComponent<HospitalVariationHandler>();
        var forest = new GameObject("ForestRoom");
        var chasm = new GameObject("ChasmRoom");
        // VariationObjects is a non-public nested type, so the array and its entries are built by
        // reflection, each pairing one HospitalVariation with the objects it shows.
        var entries = System.Array.CreateInstance(typeof(HospitalVariationHandler).GetNestedType("VariationObjects", System.Reflection.BindingFlags.NonPublic), 2);
        var pairs = new[] { (HospitalVariation.FirstForest, forest), (HospitalVariation.Chasm, chasm) };
        for (int i = 0; i < 2; i++)
        {
            object entry = System.Activator.CreateInstance(entries.GetType().GetElementType());
            Set(entry, "HospitalVariation", pairs[i].Item1);
            Set(entry, "objects", new[] { pairs[i].Item2 });
            entries.SetValue(entry, i);
        }
        Set(handler, "variationObjects", entries);

        // Respawning at the first-forest start selects the FirstForest variation, and respawning
        // at Quarry selects Chasm; each shows its own room and hides the other.
        RespawnManager.Instance.RespawnPlayer(SaveStateType.FirstForest_Start_of_game);
        EngineLoop.Step();
        Assert.True(forest.activeSelf);
        Assert.False(chasm.activeSelf);

        RespawnManager.Instance.RespawnPlayer(SaveStateType.Quarry);
        EngineLoop.Step();
        Assert.False(forest.activeSelf);
        Assert.True(chasm.activeSelf);
    }
}
