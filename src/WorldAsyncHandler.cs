/*
 * Singleton component that starts an asynchronous world or level load through SceneController,
 * passing it a check that reads allowSceneTransition. AllowSceneLoad sets that flag only while a
 * load started by StartLoadingScene is pending, and the completion callback clears both flags for
 * the next load.
 */
using UnityEngine;

public class WorldAsyncHandler : MonoBehaviour
{
    private static WorldAsyncHandler _instance;
    public static WorldAsyncHandler Instance => _instance;

    private bool allowSceneTransition;
    private bool hasWorldLoading;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // A second instance logs an error but is not removed; Instance keeps pointing at the
            // first one.
            Debug.LogError("There are more than one worldAsynchandlers active");
        }
    }

    public void StartLoadingScene(World world, LevelType level = LevelType.All)
    {
        hasWorldLoading = true;
        // The lambdas read the field each time they are invoked, so SceneController sees
        // allowSceneTransition change after AllowSceneLoad. The second callback runs
        // DisableSceneLoad to reset both flags.
        StartCoroutine(SceneController.LoadSpecificLevelAsync(world,level,()=> allowSceneTransition,()=>DisableSceneLoad(),null,null));
    }

    public void AllowSceneLoad()
    {
        if (!hasWorldLoading)
        {
            return;
        }
        
        allowSceneTransition = true;
    }

    private void DisableSceneLoad()
    {
        allowSceneTransition = false; 
        hasWorldLoading = false;
    }
}
