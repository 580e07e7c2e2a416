/*
 * Loads nextScene either after a screen fade or through an async load that waits for permission.
 * With hasFadeOut, StartLoading hands the load to SceneController once FadeController finishes
 * fading. Otherwise LoadScene prepares the scene in the background and activates it only after
 * AllowSceneLoad has set canLoadScene.
 */
using System.Collections;
using FMOD;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransitionAction : MonoBehaviour
{
    [Scene]
    [SerializeField]
    private string nextScene;

    [SerializeField]
    private bool keepPlayer;

    [SerializeField]
    private bool hasFadeOut;

    [SerializeField]
    [ShowIf(nameof(hasFadeOut))]
    private float fadeoutTime = 0.75f;

    private bool canLoadScene = false;
    private bool hasStartedLoading = false;

    private Scene currentScene;

    //Used for either camera movement or fadeouts
    private bool HasCompletedFade => !hasFadeOut || !isFading;

    private bool isFading;

    /// <summary>
    /// Grants permission before starting, so the async path activates as soon as loading allows.
    /// </summary>
    public void LoadSceneInstant()
    {
        AllowSceneLoad();
        StartLoading();
    }

    public void StartLoading()
    {

        // Only the coroutine sets hasStartedLoading, so this guard blocks repeat calls on the
        // non-fade path.
        if (!hasStartedLoading)
        {
            if (hasFadeOut)
            {
                isFading = true;
                FadeController.Instance.Fadeout(fadeoutTime, () =>
                {
                    SceneController.LoadScene(nextScene, false);
                });
            }
            else
            {
                StartCoroutine(LoadScene());
            }
        }
    }

    public void AllowSceneLoad()
    {
        UnityEngine.Debug.Log("Can load scene");
        canLoadScene = true;
    }



    private IEnumerator LoadScene()
    {
        hasStartedLoading = true;

        currentScene = SceneController.GetCurrentScene();

        UnityEngine.Debug.Log($"Current scene is {currentScene.name}");
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
        // With activation off, Unity holds progress at 0.9, so the wait below ends only once
        // canLoadScene is set.
        asyncLoad.allowSceneActivation = false;

        //Wait untill able to load scene
        while (!canLoadScene && asyncLoad.progress <= 0.9f)
        {
            yield return null;
        }

        // Unless keepPlayer is set, persistent objects are destroyed before the new scene
        // activates; audio is cleaned up in both cases.
        if (!keepPlayer)
            SceneController.DestroyPersistentObjects();

        AudioManager.CleanUp();

        canLoadScene = false;
        asyncLoad.allowSceneActivation = true;
    }

    private IEnumerator UnLoadScene()
    {
        hasStartedLoading = true;

        AsyncOperation asyncLoad = SceneManager.UnloadSceneAsync(currentScene.buildIndex);
        UnityEngine.Debug.Log("unloading scene is " + currentScene.buildIndex.ToString());

        while (!asyncLoad.isDone)
        {
            UnityEngine.Debug.Log("Unloading...");
            yield return null;
        }
    }
}
