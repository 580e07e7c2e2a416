/*
 * Preloads the end cutscene and holds it back until the player interacts. StartLoading and
 * Interact may be called in either order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class EndingInteractable : Interactable
{
    bool switchScene;

    private bool startedLoading = false;

    public override void Interact()
    {
        base.Interact();

        if (!switchScene)
        {
            switchScene = true;
        }
    }

    public void StartLoading()
    {
        if (!startedLoading)
        {
            startedLoading = true;
            // The flag makes repeated calls start only one load.
            StartCoroutine(LoadEndAsync());
        }
    }

    private IEnumerator LoadEndAsync()
    {
        var asyncLoad = SceneManager.LoadSceneAsync("EndCutSceneTest");
        // With activation held, progress stops at 0.9 and isDone stays false. The loop therefore
        // waits until Interact has set switchScene.
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {
            yield return null;

            if (asyncLoad.progress >= 0.9f && switchScene)
                break;
        }

        asyncLoad.allowSceneActivation = true;
    }

}
