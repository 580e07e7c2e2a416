using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Loads and unloads Worlds, whole or by LevelType, as additive scenes, and runs queued actions when
/// a scene or a set of worlds has finished loading. The global main scene of every world that went
/// through here is kept out of GetLoadedScenes(true, …) so it survives UnloadScenes.
/// </summary>
public static class SceneController
{
    private static List<OnSceneLoadAction> sceneLoadActions = new List<OnSceneLoadAction>();
    private static List<OnWorldLoadAction> worldLoadActions = new List<OnWorldLoadAction>();
    private static HashSet<string> globalSceneNames = new HashSet<string>();
    private static HashSet<string> scenesLoading = new HashSet<string>();

    static SceneController()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public static Scene GetCurrentScene()
    {
        return SceneManager.GetActiveScene();
    }

    /// <summary>
    /// Replaces the open scenes with sceneName, or adds it beside them when additive is set.
    /// </summary>
    public static void LoadScene(string sceneName, bool additive = false)
    {
        SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    public static void LoadScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }

    /// <summary>
    /// Destroys every object that was moved to DontDestroyOnLoad.
    /// </summary>
    public static void DestroyPersistentObjects()
    {
        GameObject probe = new GameObject("PersistentProbe");
        Object.DontDestroyOnLoad(probe);

        foreach (GameObject root in probe.scene.GetRootGameObjects())
        {
            Object.Destroy(root);
        }
    }

    /// <summary>
    /// The loaded scenes, without the worlds' global main scenes when excludeGlobalScenes is set and
    /// without any scene named in excludedScenes.
    /// </summary>
    public static Scene[] GetLoadedScenes(bool excludeGlobalScenes, string[] excludedScenes)
    {
        List<Scene> scenes = new List<Scene>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (excludeGlobalScenes && globalSceneNames.Contains(scene.name))
                continue;
            if (excludedScenes != null && excludedScenes.Contains(scene.name))
                continue;
            scenes.Add(scene);
        }
        return scenes.ToArray();
    }

    public static bool IsWorldLoaded(World world)
    {
        return GetSceneNames(world, LevelType.All).All(IsSceneLoaded);
    }

    public static bool IsWorldsLoaded(World[] worlds)
    {
        return worlds.All(IsWorldLoaded);
    }

    public static void LoadWorld(World world)
    {
        LoadSpecificLevel(world, LevelType.All);
    }

    public static void LoadWorld(World[] worlds)
    {
        foreach (World world in worlds)
        {
            LoadWorld(world);
        }
    }

    /// <summary>
    /// Loads the scenes of every flag set in level that are not loaded or loading yet.
    /// </summary>
    public static void LoadSpecificLevel(World world, LevelType level)
    {
        globalSceneNames.Add(world.globalMainSceneName);

        foreach (string sceneName in GetSceneNames(world, level))
        {
            if (IsSceneLoaded(sceneName) || scenesLoading.Contains(sceneName))
                continue;

            Debug.Log("Loading scene " + sceneName);
            scenesLoading.Add(sceneName);
            SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Loads the scenes of level without activating them until allowActivation returns true.
    /// onProgress gets the loading progress (0-0.9) each frame and onReady is called once every
    /// scene waits for activation; onFinished runs after all of them are loaded.
    /// </summary>
    public static IEnumerator LoadSpecificLevelAsync(World world, LevelType level, Func<bool> allowActivation, Action onFinished, Action<float> onProgress, Action onReady)
    {
        globalSceneNames.Add(world.globalMainSceneName);

        List<AsyncOperation> operations = new List<AsyncOperation>();
        foreach (string sceneName in GetSceneNames(world, level))
        {
            if (IsSceneLoaded(sceneName) || scenesLoading.Contains(sceneName))
                continue;

            scenesLoading.Add(sceneName);
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            operation.allowSceneActivation = false;
            operations.Add(operation);
        }

        while (operations.Any(o => o.progress < 0.9f))
        {
            onProgress?.Invoke(operations.Min(o => o.progress));
            yield return null;
        }

        onProgress?.Invoke(0.9f);
        onReady?.Invoke();

        while (!allowActivation())
        {
            yield return null;
        }

        foreach (AsyncOperation operation in operations)
        {
            operation.allowSceneActivation = true;
        }

        while (operations.Any(o => !o.isDone))
        {
            yield return null;
        }

        onFinished?.Invoke();
    }

    public static void UnloadWorld(World world)
    {
        UnloadSpecificLevel(world, LevelType.All);
    }

    public static void UnloadSpecificLevel(World world, LevelType level)
    {
        foreach (string sceneName in GetSceneNames(world, level))
        {
            if (IsSceneLoaded(sceneName))
            {
                Debug.Log("Unloading scene " + sceneName);
                SceneManager.UnloadSceneAsync(sceneName);
            }
        }
    }

    public static void UnloadScenes(Scene[] scenes)
    {
        foreach (Scene scene in scenes)
        {
            if (scene.isLoaded)
            {
                SceneManager.UnloadSceneAsync(scene);
            }
        }
    }

    /// <summary>
    /// The action runs once its scene has loaded; an empty scene name runs it on the next scene load.
    /// </summary>
    public static void AddSceneLoadAction(OnSceneLoadAction action)
    {
        sceneLoadActions.Add(action);
    }

    /// <summary>
    /// The action runs once all its worlds are loaded: at once if they already are, unless
    /// skipLoadedCheck is set, in which case it waits for the next scene load that completes them.
    /// </summary>
    public static void AddWorldLoadAction(OnWorldLoadAction action, bool skipLoadedCheck)
    {
        if (!skipLoadedCheck && IsWorldsLoaded(action.worlds))
        {
            action.action();
            return;
        }

        worldLoadActions.Add(action);
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        scenesLoading.Remove(scene.name);

        foreach (OnSceneLoadAction action in sceneLoadActions.ToArray())
        {
            if (action.sceneName == "" || action.sceneName == scene.name)
            {
                sceneLoadActions.Remove(action);
                action.action();
            }
        }

        foreach (OnWorldLoadAction action in worldLoadActions.ToArray())
        {
            if (IsWorldsLoaded(action.worlds))
            {
                worldLoadActions.Remove(action);
                action.action();
            }
        }
    }

    private static bool IsSceneLoaded(string sceneName)
    {
        return SceneManager.GetSceneByName(sceneName).isLoaded;
    }

    /// <summary>
    /// The scene names of every flag set in level, in LevelType order; AdditionalScenes gives all of
    /// additionalScenesName. Levels without a scene name are left out.
    /// </summary>
    private static List<string> GetSceneNames(World world, LevelType level)
    {
        List<string> names = new List<string>();
        foreach (LevelType flag in Enum.GetValues(typeof(LevelType)))
        {
            if (flag == LevelType.All || (level & flag) == 0)
                continue;

            if (flag == LevelType.AdditionalScenes)
            {
                if (world.additionalScenesName != null)
                    names.AddRange(world.additionalScenesName);
            }
            else
            {
                names.Add(world.GetSceneName(flag));
            }
        }
        return names.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
    }
}
