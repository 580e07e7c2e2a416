using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <c>FadeInOutController</c> Is a singleton that is used to play a fade in and fade out of a gameobject
/// </summary>
public class FadeInOutController : MonoBehaviour
{
    [SerializeField] GameObject fadeInFadeOutImage;
    [SerializeField] float timeUntilfadeInFadeOutSetActiveFalse = 10;

    public static FadeInOutController Instance;

    private void Awake()
    {
        // The first instance is kept. Later ones destroy their whole GameObject.
        if( Instance == null )
        {
            Instance = this;
            return;
        }

        Debug.LogError("This singleton is already active in scene, destroying object");
        Destroy(this.gameObject);
    }

    /// <summary>
    /// <para>Call This method to call the FadeInOutEnum coroutine. this is the method you call from outside scripts.</para>
    /// </summary>
    public void FadeInOut()
    {
        // The image is deactivated first so its activation restarts. A FadeInOut started earlier
        // that is still waiting will hide the image at its own time.
        fadeInFadeOutImage.SetActive(false);
        StartCoroutine(FadeInOutEnum());
    }

    IEnumerator FadeInOutEnum()
    {
        fadeInFadeOutImage.SetActive(true);

        yield return new WaitForSeconds(timeUntilfadeInFadeOutSetActiveFalse);

        fadeInFadeOutImage.SetActive(false);
    }

}
