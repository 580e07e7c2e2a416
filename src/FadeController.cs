/*
 * Fades a full-screen UI image by driving an Animator with four triggers and a Speed float, and
 * exposes the single instance through a static property. Timed fades scale playback by 1/duration;
 * when given a callback, they start a coroutine that calls it after that many seconds. Setting
 * FaderAlpha turns the Animator off and writes the image alpha directly, and every fade method
 * turns it back on first. Awake registers the instance, may start a fade depending on the active
 * scene, and records the image's starting colour for later resets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// <c>FadeController</c> is made to handle fading in and out screens to black.
/// </summary>
public class FadeController : MonoBehaviour
{
    /// <summary>
    /// Needs an Image on the same object, plus the Speed parameter and the FadeIn, FadeOut,
    /// InstantFadeIn and InstantFadeOut triggers.
    /// </summary>
    [SerializeField]
    private Animator fadeAnim;
    private static FadeController _instance;
    private Image faderImage;


    private Color defaultImageColor;

    public static FadeController Instance
    {
        get
        {
            return _instance;
        }
    }

    public float FaderAlpha
    {
        get
        {
            if (faderImage == null)
            {
                faderImage = fadeAnim.GetComponent<Image>();
                defaultImageColor = faderImage.color;
            }

            return faderImage.color.a;
        }

        // The Animator is disabled first so its clips no longer drive the image colour written
        // here.
        set
        {
            if (fadeAnim.enabled == true)
            {
                fadeAnim.enabled = false;
            }
            if (faderImage == null)
            {
                faderImage = fadeAnim.GetComponent<Image>();
            }
            faderImage.color = new Color(faderImage.color.r, faderImage.color.g, faderImage.color.b, value);
        }
    }
    void Awake()
    {
        // A duplicate logs itself and every other instance, but it still runs the rest of Awake,
        // including the scene fades.
        if (_instance != null)
        {
            Debug.LogError("MORE THAN ONE FADECONTROLLER IN THE SCENE");
            var allScripts = FindObjectsOfType(typeof(FadeController));
            foreach (var script in allScripts)
            {
                Debug.LogError(script.name + " Has FADECONTROLLER", script);
            }
        }
        else
        {
            _instance = this;
        }

        if (SceneManager.GetActiveScene().name == "Main")
        {
            FadeOutInstant();
        }

        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            Debug.Log("Called a fadein in fadecontroller");
            FadeIn(1.5f);
        }

        // The starting colour is kept for ResetFadeImageColor.
        faderImage = fadeAnim.GetComponent<Image>();
        defaultImageColor = faderImage.color;
    }

    /// <summary>
    /// <c>FadeIn()</c> will fade the scene in with a set animation duration.
    /// </summary>
    public void FadeIn(float duration = 1f, UnityAction onComplete = null)
    {

        if (fadeAnim.enabled == false)
        {
            fadeAnim.enabled = true;
        }

        // Playback rate is the reciprocal of duration: 2 s gives 0.5, which is half rate. A
        // duration of 0 gives an infinite Speed.
        fadeAnim.SetFloat("Speed", 1f / duration);
        fadeAnim.SetTrigger("FadeIn");
        if (onComplete != null)
        {
            StartCoroutine(CallEventAfterTime(duration, onComplete));
        }
    }
    /// <summary>
    /// C# prefers the overload that needs no default arguments, so FadeIn(x) resolves here and
    /// forwards a null callback.
    /// </summary>
    public void FadeIn(float duration)
    {
        FadeIn(duration, null);
    }

    /// <summary>
    /// <c>Fadeout()</c> will fade the scene to black with a set animation duration.
    /// </summary>
    public void Fadeout(float duration, UnityAction onComplete = null)
    {
        if (fadeAnim.enabled == false)
        {
            fadeAnim.enabled = true;
        }

        fadeAnim.SetFloat("Speed", 1f / duration);
        fadeAnim.SetTrigger("FadeOut");
        if (onComplete != null)
        {
            StartCoroutine(CallEventAfterTime(duration, onComplete));
        }
    }
    public void Fadeout(float duration)
    {
        Fadeout(duration, null);
    }

    public void FadeInInstant()
    {
        FadeInInstant(null);
    }

    public void FadeOutInstant()
    {
        FadeOutInstant(null);
    }

    public void FadeOutInstant(UnityAction onComplete = null)
    {
        if (fadeAnim.enabled == false)
        {
            fadeAnim.enabled = true;
        }

        fadeAnim.SetTrigger("InstantFadeOut");
        if (onComplete != null)
        {
            StartCoroutine(CallEventAfterTime(0f, onComplete));
        }
    }

    public void FadeInInstant(UnityAction onComplete = null)
    {
        if (fadeAnim.enabled == false)
        {
            fadeAnim.enabled = true;
        }

        fadeAnim.SetTrigger("InstantFadeIn");
        
        if (onComplete != null)
        {
            StartCoroutine(CallEventAfterTime(0f, onComplete));
        }
    }
    
    
    private IEnumerator CallEventAfterTime(float waitTime, UnityAction onComplete)
    {
        // Abs turns a negative wait positive. WaitForSeconds uses scaled time, so a zero timeScale
        // holds the callback back.
        yield return new WaitForSeconds(Mathf.Abs(waitTime));
        onComplete();
    }
    
    
    public void ChangeFadeImageColor(Color colorToChangeTo)
    {
        Color color = colorToChangeTo;
        // Replaces the whole colour, alpha included. faderImage is set in Awake or on the first
        // FaderAlpha access.
        faderImage.color = color;
    }

    public void ResetFadeImageColor()
    {
        faderImage.color = defaultImageColor;
    }
}
