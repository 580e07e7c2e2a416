using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// <c>FadeAction</c> is used as a wrapper for the <c>FadeController</c> functions for usability in trigger inspector
/// </summary>
public class FadeAction : MonoBehaviour
{
    /// <summary>
    /// <para><c>fadeIn</c> is used to get <c>FadeIn</c> and <c>FadeOut</c> used in <c>InvokeFadeAction()</c></para> 
    /// </summary>
    [InfoBox("If false, fades out", EInfoBoxType.Normal)]
    [SerializeField] bool fadeIn = true;
    /// <summary>
    /// <para><c>instant</c> is to use <c>FadeIn</c> and <c>FadeOut</c> functions without fade time</para> 
    /// </summary>
    [SerializeField] bool instant = false;
    /// <summary>
    /// <para><c>duration</c> can change how long fade should take</para> 
    /// </summary>
    [HideIf("instant")]
    [SerializeField] float duration = 0;

    /// <summary>
    /// When set, fadeColor replaces the fader image color before every fade. Nothing here restores
    /// the previous color.
    /// </summary>
    [SerializeField] bool changeColor;
    [ShowIf("changeColor")]
    [SerializeField] Color fadeColor = Color.black;
    Color defaultColor = Color.black;


    /// <summary>
    /// <para><c>InvokeFadeAction()</c>invokes <c>FadeIn</c>, <c>FadeOut</c>, <c>FadeInInstant</c> and <c>FadeOutInstant</c> functions from <c>FadeController</c> </para>
    /// </summary>
    public void InvokeFadeAction()
    {
        // Exactly one branch runs, since the two booleans cover all four cases.
        if (fadeIn && !instant) FadeIn(duration);
        if (!fadeIn && !instant) FadeOut(duration);
        if (fadeIn && instant) FadeInInstant();
        if (!fadeIn && instant) FadeOutInstant();

        Debug.Log("Fade invoked, duration : " + duration, this);
    }

    /// <summary>
    /// <para><c>FadeIn</c> will call <c>FadeController.Instance.FadeIn</c> with custom duration</para> 
    /// </summary>
    /// <param name="fadeDuration"></param>
    public void FadeIn(float fadeDuration)
    {
        if (changeColor) //set fade color
        {
            FadeController.Instance.ChangeFadeImageColor(fadeColor);
        }
        FadeController.Instance.FadeIn(fadeDuration);
    }
    
    /// <summary>
    /// <para><c>FadeOut</c> will call <c>FadeController.Instance.FadeOut</c> with custom duration</para> 
    /// </summary>
    /// <param name="fadeDuration"></param>
    public void FadeOut(float fadeDuration)
    {
        if (changeColor) //set fade color
        {
            FadeController.Instance.ChangeFadeImageColor(fadeColor);
        }
        FadeController.Instance.Fadeout(fadeDuration);
    }

    /// <summary>
    /// <para><c>FadeInInstant</c> will call <c>FadeController.Instance.FadeInInstant()</c> instantly</para> 
    /// </summary>
    public void FadeInInstant()
    {
        if (changeColor) //set fade color
        {
            FadeController.Instance.ChangeFadeImageColor(fadeColor);
        }
        FadeController.Instance.FadeInInstant();
    }

    /// <summary>
    /// <para><c>FadeOutInstant</c> will call <c>FadeController.Instance.FadeOutInstant()</c> instantly</para> 
    /// </summary>
    public void FadeOutInstant()
    {
        if (changeColor) //set fade color
        {
            FadeController.Instance.ChangeFadeImageColor(fadeColor);
        }
        FadeController.Instance.FadeOutInstant();
    }

    private IEnumerator ResetFadeColor()
    {
        if (!instant)
            yield return new WaitForSeconds(duration);
        else
            yield return new WaitForSeconds(0.5f);

    }
}
