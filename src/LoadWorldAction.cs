/*
 * Loads one or more worlds through SceneController from an inspector-configured action. If
 * reloadWorldIfLoaded is set and the target is already loaded, it reloads instead. Otherwise it
 * can queue actions keyed to a scene name before starting the load. One action unloads the scenes
 * that were open beforehand, and another teleports the player. ReloadWorld moves this object out
 * of the scenes it is about to unload and then calls LoadWorld again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;

public class LoadWorldAction : MonoBehaviour
{
    [HideIf("loadMultipleWorlds")] public World world;
    public bool LoadSpecific;
    [ShowIf("LoadSpecific")] public LevelType level;

    public bool loadMultipleWorlds;
    [ShowIf("loadMultipleWorlds")] public List<World> worlds;

    public bool teleportPlayerOnLoad;
    
    [ShowIf("teleportPlayerOnLoad")]
    [SingleSelectFlags(new int[] { 10 })] public LevelType onLoadLevel;

    [ShowIf("showOnLoadWorld")]
    public World onLoadTeleportWorld;

    [ShowIf("teleportPlayerOnLoad")]
    public Transform teleportPoint;
    /// <summary>
    /// For a single world, LoadWorld overwrites onLoadTeleportWorld with world. The field is
    /// therefore only shown when several worlds load.
    /// </summary>
    private bool showOnLoadWorld => teleportPlayerOnLoad && loadMultipleWorlds;

    public bool unloadAllCurrentScenes;

    public bool reloadWorldIfLoaded;

    /// <summary>
    /// A snapshot taken before loading, so the queued unload removes the old scenes and not the new
    /// ones.
    /// </summary>
    Scene[] scenes;

    [Button("Load World", EButtonEnableMode.Playmode)]
    public void LoadWorld()
    {
        Debug.Log("Loading worlds...", this);

        // Check reload first
        if (reloadWorldIfLoaded)
        {
            scenes = SceneController.GetLoadedScenes(true, null);

            if ((loadMultipleWorlds && SceneController.IsWorldsLoaded(worlds.ToArray())) ||
                (!loadMultipleWorlds && SceneController.IsWorldLoaded(world)))
            {
                StartCoroutine(ReloadWorld());
                // ReloadWorld calls LoadWorld again once the old scenes have been unloaded.
                return; // Important: don't continue after starting the reload
            }
        }

        // Unload existing scenes if requested
        if (unloadAllCurrentScenes)
        {
            scenes = SceneController.GetLoadedScenes(true, null);

            if (loadMultipleWorlds)
            {
                // This permanently overwrites world with the first list entry. An empty list
                // throws here.
                world = worlds[0];
            }

            // The unload is queued under the name of the scene that will load, so the old scenes
            // are only removed then, not straight away.
            SceneController.AddSceneLoadAction(new OnSceneLoadAction(LoadSpecific ? world.GetSceneName(level) : world.GetSceneName(LevelType.Gameplay), new System.Action(() =>
            {
                SceneController.UnloadScenes(scenes);
            })));
        }

        // Handle teleportation
        if (teleportPlayerOnLoad)
        {
            if (!loadMultipleWorlds)
            {
                onLoadTeleportWorld = world;
            }

            if (onLoadTeleportWorld != null)
            {
                // Fallback order for the look direction: teleportPoint forward, then the camera's
                // forward, then world forward.
                Vector3 lookDirection = Vector3.forward;

                if (teleportPoint != null)
                {
                    lookDirection = teleportPoint.forward;
                }
                else if (MainCameraMover.instance != null)
                {
                    lookDirection = MainCameraMover.instance.transform.forward;
                }

                string sceneName = onLoadTeleportWorld.GetSceneName(onLoadLevel);

                // An empty scene name means no teleport action is queued.
                if (sceneName != "")
                {
                    SceneController.AddSceneLoadAction(new OnSceneLoadAction(sceneName, new System.Action(() =>
                    {
                        // teleportPoint is read when the scene finishes loading; if it is gone by
                        // then, no teleport happens. lookDirection was fixed when LoadWorld ran.
                        if (teleportPoint == null) return;
                        PlayerController.Instance.TeleportToPointInstant(teleportPoint.position, lookDirection);
                        PlayerController.Instance.ResetVelocity();
                    })));
                }
            }
        }

        // Load the world(s)
        if (loadMultipleWorlds)
        {
            // Several worlds always load whole, so LoadSpecific and level are not used on this
            // path.
            SceneController.LoadWorld(worlds.ToArray());
        }
        else if (!LoadSpecific)
        {
            SceneController.LoadWorld(world);
        }
        else
        {
            SceneController.LoadSpecificLevel(world, level);
        }
    }

    IEnumerator ReloadWorld()
    {
        //unpackage to prevent deletion
        gameObject.transform.SetParent(null);
        if (loadMultipleWorlds)
        {
            world = worlds[0];
        }
        // globalMainSceneName is read from world, which is the first list entry when several
        // worlds are set.
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetSceneByName(world.globalMainSceneName));

        if (teleportPoint != null)
        {
            teleportPoint.SetParent(null);
            SceneManager.MoveGameObjectToScene(teleportPoint.gameObject, SceneManager.GetSceneByName(world.globalMainSceneName));

            // The player is moved straight away, before the unload, with no look direction given.
            PlayerController.Instance.TeleportToPointInstant(teleportPoint.position);
        }

        // Each yield lets a frame pass between moving the objects, unloading and reloading.
        yield return null;

        SceneController.UnloadScenes(scenes);

        yield return null;

        SceneController.AddSceneLoadAction(new OnSceneLoadAction(LoadSpecific ? world.GetSceneName(level) : world.GetSceneName(LevelType.Gameplay), new System.Action(() =>
        {
            if (teleportPoint != null) Destroy(teleportPoint.gameObject, 0.5f);
            // The 0.5-second delay destroys the moved helper objects soon after the reloaded scene
            // arrives.
            Destroy(gameObject, 0.5f);
        })));

        LoadWorld();
    }
}
