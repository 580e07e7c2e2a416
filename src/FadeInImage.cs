using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// <c>FadeInImage</c> can be used to fade in an UI image's color and alpha(tranparancy) value. Does not work with Items in the scene, only UI components
/// </summary>
public class FadeInImage : MonoBehaviour
{
    Image img;

    [SerializeField] Color color;
    bool isFirstFrame = true;

    [Range(0, 1)]
    [SerializeField] float targetAlpha;
    [Range(0,1)]
    [SerializeField] float startAlpha;
    [SerializeField] float time;
    [SerializeField] float delay;

    float timer;

    public bool ResetOnDisable = false;

    /// <summary>
    /// <para> Sets up the text and alpha </para>
    /// </summary>
    void Awake()
    {
        img = GetComponent<Image>();

        if (img == null)
        {
            Debug.LogError(name + " did not have a textmeshpro component");
            enabled = false;
        }

        // The inspector color's RGB is combined with startAlpha to form the working color. After
        // this, only its alpha changes.
        img.color = new Color(color.r, color.g, color.b, startAlpha);
        color = img.color;

        timer = 0;
        // A negative timer counts real seconds of delay. From 0 it counts in units of time. For
        // example, with delay 1 and time 2, the alpha starts moving after 1 s and reaches the
        // target 2 s later.
        timer -= Mathf.Abs(delay);

        isFirstFrame = true;
    }

    /// <summary>
    /// <c>SetAlphaTarget(target)</c> will start the alpha lerp to the new target. 
    /// </summary>
    /// <param name="target"></param>
    public void SetAlphaTarget(float target)
    {
        // Starts from the alpha currently shown, with no delay.
        startAlpha = color.a;
        targetAlpha = target;
        timer = 0;
    }

    /// <summary>
    /// <para><c>SetTime(newTime)</c> will change how long the current alpha -> target alpha transition should last</para>
    /// </summary>
    /// <param name="newTime"></param>
    public void SetTime(float newTime)
    {
        time = newTime;
    }

    /// <summary>
    /// <para><c>SetAlphaTarget(target, delay, time)</c> will start the alpha lerp from current alpha -> target alpha. delay = how long it waits before starting, time is how long it takes before reaching target alpha.</para>
    /// </summary>
    /// <param name="target"></param>
    public void SetAlphaTarget(float target, float delay, float time)
    {
        // Starts from the alpha currently shown.
        startAlpha = color.a;
        this.time = time;
        timer = -delay;
        targetAlpha = target;
    }

    /// <summary>
    /// <para><c>SetAlpha(startValue, endValue)</c> will call the alpha lerp with value startValue<-->endValue</para>
    /// </summary>
    /// <param name="startValue"></param>
    /// <param name="endValue"></param>
    public void SetAlpha(float startValue, float endValue) 
    {
        startAlpha = startValue;
        targetAlpha = endValue;
        timer = 0;
    }

    /// <summary>
    /// <para>saves the images color and then lerps the alpha value to go from current alpha -> target alpha </para>
    /// </summary>
    void Update()
    {
        
        // The alpha holds at startAlpha for the first frame after Awake.
        if (isFirstFrame)
        {
            isFirstFrame = false;
            return;
        }

        // limit the delta time to 30 FPS
        float cappedDeltaTime = Mathf.Min((Time.unscaledDeltaTime), 0.033f);
        if (timer < 0)
            timer += cappedDeltaTime;
        else 
            timer += cappedDeltaTime / time;

        color.a = Mathf.Lerp(startAlpha, targetAlpha, Mathf.Clamp01(timer));
        img.color = color;
    }

    /// <summary>
    /// <para>On disable, call this component to reset alpha to 0 and reset for next use, this is only called if the bool is true.</para>
    /// </summary>
    void OnDisable()
    {
        // The image is hidden and aimed at 0, so a re-enable starts from invisible.
        if(ResetOnDisable)
        {
            color.a = 0;
            img.color = color;
            SetAlphaTarget(0);
        }
    }

}
