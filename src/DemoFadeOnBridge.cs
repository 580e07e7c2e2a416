using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the screen as the player crosses the bridge, then runs the end-of-demo sequence once.
/// </summary>
public class DemoFadeOnBridge : MonoBehaviour
{
    public static DemoFadeOnBridge instance;

    [SerializeField]
    private AnimationCurve curve;

    [SerializeField]
    private Image fadeImage;

    [SerializeField]
    private Transform startPos, endPos;

    private bool doShadingStuff;

    private float currentAlpha;
    private float smoothTransitionSpeed = 2f;

    private bool eventHorizon;

    [SerializeField]
    private float currentInputfromShifter;

    [SerializeField]
    private Animator endOfDemoTextAnimator;

    [SerializeField]
    private float timeUntilTextAppears, textFadeInDuration, textFullyVisibleDuration, textFadeOutDuration;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            
            return;
        }
        Debug.LogError("DemoFadeOnBridge already exists, deleting this object : " + this.gameObject.name);
        Destroy(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // This is never cleared on exit, so the fade keeps following the player until EndDemo
            // turns it off.
            doShadingStuff = true;
        }
    }

    private void Update()
    {
        if (!doShadingStuff)
        {
            return;
        }

        float distanceBetweenTwoMarkers = endPos.position.x - startPos.position.x;
        float playerOffset = PlayerData.instace.playerTransform.position.x - startPos.position.x;
        // InverseLerp clamps to 0..1. For example, start x 0, end x 20 and player x 5 give 0.25.
        // If both markers share an x, the result is always 0.
        float inputValue = Mathf.InverseLerp(0, distanceBetweenTwoMarkers, playerOffset);

        float value = Mathf.InverseLerp(0, 1, inputValue);
        // This eases toward the target. At 60 fps about 3% of the remaining gap closes each frame,
        // so the alpha trails the player.
        currentAlpha = Mathf.Lerp(currentAlpha, value, Time.deltaTime * smoothTransitionSpeed);

        Color color = fadeImage.color;
        color.a = curve.Evaluate(currentAlpha);

        fadeImage.color = color;

        // eventHorizon makes the end sequence start only once, and it is never reset.
        if(curve.Evaluate(currentAlpha) >= 0.9975f && !eventHorizon)
        {
            eventHorizon = true;
            FadeController.Instance.Fadeout(4f); /** Actual Color fade is managed through an animation attached to two different animators : the FadeImage object and the Bridge Mist object. **/
            StartCoroutine(EndDemo());
        }
    }

    IEnumerator EndDemo()
    {
        // The save is deleted before any wait, so it is gone even if nothing after this runs.
        SaveManager.DeleteSave();

        PlayerData.instace.canRotate = false;
        PlayerData.instace.canMove = false;
        AmbianceController.Instance.DisableAmbiance(AmbianceZone.Main_Underwater);

        yield return new WaitForSeconds(3); /** This duration is timed so it happens right when the bridge starts fading begin visible. **/

        doShadingStuff = false;
        CutsceneManager.Instance.StartCutscene(3);
        Debug.Log("Playing Trailer");
        
        yield return new WaitForSeconds(0f); /** This is when the trailer plays (Played in a cutscene, Id 3). **/
        Debug.Log("Trailer Done");

        yield return null;
    }

    /// <summary>
    /// This is the only path here that unlocks the player and loads the main menu.
    /// </summary>
    public void AfterDemoTrailer()
    {
        StartCoroutine(EndDemoFinal());
    }

    IEnumerator EndDemoFinal()
    {
        SoundManager.Instance.RemoveAllLoopingSound();

        /** This is called after the trailer is done (2 seconds after fadeimage start dropping position, starts when the curve is close to end). This timer is just if i ever need to change it. **/
        yield return new WaitForSeconds(timeUntilTextAppears);

        endOfDemoTextAnimator.SetFloat("Duration", textFadeInDuration);
        endOfDemoTextAnimator.SetTrigger("TextFadeIn");
        Debug.Log("Text should be faded in");

        // This waits out the fade-in plus the visible time. For example, 1 + 3 gives 4 seconds
        // after the fade-in trigger.
        yield return new WaitForSeconds(textFullyVisibleDuration + textFadeInDuration);

        endOfDemoTextAnimator.SetFloat("Duration", textFadeOutDuration);
        endOfDemoTextAnimator.SetTrigger("TextFadeOut");
        Debug.Log("text should be gone");

        PlayerData.instace.canRotate = true;
        PlayerData.instace.canMove = true;

        SceneController.LoadScene("MainMenuReal", false);

        yield return null;
    }
}
