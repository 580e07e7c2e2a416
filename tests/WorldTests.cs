/*
 * Loads and unloads multi-scene worlds through the scene actions and SceneController. Each world
 * asset is made of a gameplay and a beauty-pass scene. Queued cross-scene actions must run once on
 * arrival. Unloading all current scenes keeps the global scene and waits until the new world is
 * in. Async loads are held until allowed, and a reload loads the world exactly once more.
 * SceneController keeps its queues in static fields, so each test starts by clearing them.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

// World assets from src/Data and a clean SceneController for each test (its queues are static, as in the game).
static class Worlds
{
    /// <summary>
    /// Loads a World asset from the Worlds folder under Resources.
    /// </summary>
    public static World Load(string name) => Resources.Load<World>("Worlds/" + name);

    public static void ResetSceneController()
    {
        // Every static non-public field of SceneController is cleared if its type has a public
        // parameterless Clear method. Fields of other types are left as they are.
        foreach (var f in typeof(SceneController).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            f.FieldType.GetMethod("Clear")?.Invoke(f.GetValue(null), null);
    }

    public static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
}

public class WorldTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the queues are cleared before every test.
    /// </summary>
    public WorldTests() => Worlds.ResetSceneController();

    [Fact]
    public void LoadWorldActionLoadsTheWorldRunsTheQueuedActionOnceAndUnloadWorldActionUnloadsIt()
    {
        var quarry = Worlds.Load("Quarry");
        var handler = new GameObject("Handler").AddComponent<CrossSceneActionHandler>();
        int ran = 0;
        var arrive = new NamedAction { name = "Arrive", onActivate = new UnityEvent() };
        arrive.onActivate.AddListener(() => ran++);
        handler.AddNamedAction(arrive);

        var go = new GameObject("Loader");
        var onLoad = go.AddComponent<OnLoadWorldAction>();
        onLoad.worlds = new[] { quarry };
        // The named action is queued before the load. It must not run until the world has actually
        // loaded.
        onLoad.TriggerSpecific("Arrive");
        var load = go.AddComponent<LoadWorldAction>();
        load.world = quarry;
        load.LoadWorld();
        // LoadWorld doesn't finish in the same call: the world isn't counted as loaded and the
        // action hasn't run until the next step.
        Assert.False(SceneController.IsWorldLoaded(quarry));
        Assert.Equal(0, ran);

        EngineLoop.Step();
        Assert.True(Worlds.Loaded("Quarry_Gameplay") && Worlds.Loaded("Quarry_BeautyPass"));
        Assert.True(SceneController.IsWorldLoaded(quarry));
        Assert.Equal(1, ran);

        // Unloading removes both scenes after one step, and the arrival action does not run again.
        var unload = go.AddComponent<UnloadWorldAction>();
        unload.worlds = new[] { quarry };
        unload.UnloadWorld();
        EngineLoop.Step();
        Assert.False(Worlds.Loaded("Quarry_Gameplay") || Worlds.Loaded("Quarry_BeautyPass"));
        Assert.False(SceneController.IsWorldLoaded(quarry));
        Assert.Equal(1, ran);
    }

    [Fact]
    public void UnloadAllCurrentScenesWaitsForTheNewWorldKeepsTheGlobalSceneAndTeleports()
    {
        FirstScene.Build();
        SceneManager.LoadScene("Global_Main", LoadSceneMode.Additive);
        SceneController.LoadWorld(Worlds.Load("FirstForest"));
        EngineLoop.Step();
        Assert.True(Worlds.Loaded("FirstForest_Gameplay"));

        var point = new GameObject("TeleportPoint").transform;
        point.position = new Vector3(50f, 2f, 8f);
        var load = new GameObject("Loader").AddComponent<LoadWorldAction>();
        load.world = Worlds.Load("Quarry");
        load.unloadAllCurrentScenes = true;
        load.teleportPlayerOnLoad = true;
        load.onLoadLevel = LevelType.Gameplay;
        load.teleportPoint = point;
        load.LoadWorld();

        // After the first step Quarry is in, the player is at the teleport point, and FirstForest
        // is still loaded. It only goes on the next step, while Global_Main stays.
        EngineLoop.Step();
        Assert.True(Worlds.Loaded("Quarry_Gameplay"));
        Assert.True(Worlds.Loaded("FirstForest_Gameplay"));
        Assert.Equal(point.position, FirstScene.Player.transform.position);

        EngineLoop.Step();
        Assert.False(Worlds.Loaded("FirstForest_Gameplay") || Worlds.Loaded("FirstForest_BeautyPass"));
        Assert.True(Worlds.Loaded("Global_Main"));
        Assert.True(Worlds.Loaded("Quarry_Gameplay"));
    }

    [Fact]
    public void WorldAsyncHandlerHoldsTheLoadUntilAllowed()
    {
        var quarry = Worlds.Load("Quarry");
        var handler = new GameObject("Async").AddComponent<WorldAsyncHandler>();
        handler.StartLoadingScene(quarry);
        // A full second of stepping doesn't finish the held load. After AllowSceneLoad, two steps
        // do, and the handler clears its loading flag.
        EngineLoop.Run(1f);
        Assert.False(SceneController.IsWorldLoaded(quarry));

        handler.AllowSceneLoad();
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.True(SceneController.IsWorldLoaded(quarry));
        Assert.False(Get<bool>(handler, "hasWorldLoading"));
    }

    [Fact]
    public void ChangeSceneLoadsItsSceneOnStateEnter()
    {
        // The build-scene list is swapped for two entries and restored in finally, so later tests
        // see the original list even if an assert fails.
        var buildScenes = SceneManager.buildScenes;
        SceneManager.buildScenes = new List<string> { "MainMenuReal", "Credits" };
        try
        {
            SceneManager.LoadScene("FirstForest_Gameplay");
            var change = ScriptableObject.CreateInstance<ChangeScene>();
            // Index 1 in that list is Credits. Entering the state loads it as the active scene,
            // replacing FirstForest_Gameplay.
            Set(change, "scene", 1);
            change.OnStateEnter(null, default, 0);
            Assert.Equal("Credits", SceneManager.GetActiveScene().name);
            Assert.False(Worlds.Loaded("FirstForest_Gameplay"));
        }
        finally { SceneManager.buildScenes = buildScenes; }
    }

    [Fact]
    public void ReloadWithoutATeleportPointLoadsTheLoadedWorldAgain()
    {
        SceneManager.LoadScene("Global_Main", LoadSceneMode.Additive);
        var quarry = Worlds.Load("Quarry");
        SceneController.LoadWorld(quarry);
        EngineLoop.Step();
        int loads = 0;
        // Counts loads of the gameplay scene after the first load. The handler is removed in
        // finally so it can't count loads in other tests.
        UnityAction<Scene, LoadSceneMode> count = (scene, mode) => { if (scene.name == "Quarry_Gameplay") loads++; };
        SceneManager.sceneLoaded += count;
        try
        {
            var load = new GameObject("Loader").AddComponent<LoadWorldAction>();
            load.world = quarry;
            load.reloadWorldIfLoaded = true;
            load.LoadWorld();
            EngineLoop.Run(1f);
        }
        finally { SceneManager.sceneLoaded -= count; }

        // reloadWorldIfLoaded with no teleport point loads the world again exactly once, and the
        // world is loaded at the end.
        Assert.Equal(1, loads);
        Assert.True(SceneController.IsWorldLoaded(quarry));
    }
}
