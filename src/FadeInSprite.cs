using UnityEngine;
using TMPro;
/// <summary>
/// <c>FadeInSprite</c> can be used to fade in an sprite's alpha(tranparancy) value but not its color
/// </summary>
public class FadeInSprite : MonoBehaviour
{
    SpriteRenderer textField;

    Color color;

    [Range(0, 1)]
    [SerializeField] float targetAlpha;
    [Range(0,1)]
    [SerializeField] float startAlpha;
    [SerializeField] float time;
    [SerializeField] float delay;
    float timer;

    
    /// <summary>
    /// <para>Sets up the text and alpha </para>
    /// </summary>
    void Awake()
    {
        textField = GetComponent<SpriteRenderer>();
        if (textField == null)
        {
            Debug.LogError(name + " did not have a textmeshpro component");
            enabled = false;
        }
        // The sprite keeps its own RGB. Only the alpha changes.
        color = textField.color;

        textField.color = new Color(color.r, color.g, color.b, startAlpha);

        timer = 0;
        // A negative timer counts seconds of delay before the fade begins.
        timer -= Mathf.Abs(delay);
    }

    /// <summary>
    /// <c>SetAlphaTarget(target)</c> will start the alpha lerp to the new target. 
    /// </summary>
    /// <param name="target"></param>
    public void SetAlphaTarget(float target)
    {
        // color.a is updated every frame, so the new lerp starts from the alpha currently shown.
        startAlpha = color.a;
        targetAlpha = target;
        timer = 0;
    }
    /// <summary>
    /// <para><c>SetAlphaTarget(target, delay, time)</c> will start the alpha lerp from current alpha -> target alpha. delay = how long it waits before starting, time is how long it takes before reaching target alpha.</para>
    /// </summary>
    /// <param name="target"></param>
    public void SetAlphaTarget(float target, float delay, float time)
    {
        // color.a is updated every frame, so the new lerp starts from the alpha currently shown.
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
    /// <para>saves the sprites color and then lerps the alpha value to go from current alpha -> target alpha </para>
    /// </summary>
    void Update()
    {

        // Scaled time is used with no cap, so this fade pauses while timeScale is 0. Mathf.Lerp
        // clamps t, so a timer past 1 holds the target.
        timer += timer < 0 ? Time.deltaTime : Time.deltaTime / time;
        color.a = Mathf.Lerp(startAlpha, targetAlpha, timer);
        textField.color = color;
    }


}
