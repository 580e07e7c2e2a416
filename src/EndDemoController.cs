/*
 * Runs the end-of-demo sequence. EndDemo deletes the save, fades to black and waits for the fade
 * callback, then may fade the end message in and out through an animator using realtime waits.
 * Afterwards it either plays a cutscene before loading the main menu scene or restores player
 * control and loads the menu directly. Start turns the text phase off when no text object is
 * assigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.SceneManagement;

public class EndDemoController : MonoBehaviour
{
    private bool FadeoutComplete = false;

    [Header("To use this, place out a collider and use GenericTrigger.cs to reference EndDemo() function")]

    [Header("USE ONLY UPPERCASE LETTERS IN EndOfDemoMessage CUZ ELSE IT LOOKS FUGLY")]
    [SerializeField] private float blackscreenFadeInDuration = 3f;

    [SerializeField] private float timeUntilTextAppears = 1f;
    [SerializeField] private float textFadeInDuration = 2f;
    [SerializeField] private float textFullyVisableDuration = 2f;
    [SerializeField] private float textFadeOutDuration = 2f;
    [SerializeField] private float timeUntilTrailerPlays = 1.5f;

    [Multiline]
    [SerializeField] private string endOfDemoMessage = "- END OF DEMO - <br> THANKS FOR PLAYING!";
    [SerializeField] private string stringOfDemoTrailerScene = "DemoTrailerScene";
    [NaughtyAttributes.Scene]
    [SerializeField] private string stringOfMainMenuScene = "";
    [SerializeField] private bool playTrailer = true;
    [SerializeField] private bool showText = true;



    [Header("UI stuff")]
    [SerializeField] private TextMeshProUGUI textObject;
    [SerializeField] private Animator endOfDemoTextAnimator;


    void Start()
    {

        // Without a text object, showText is turned off, so the text phase is skipped later.
        if (textObject != null)
        {
            textObject.text = endOfDemoMessage;
        }
        else
        {
            Debug.LogWarning("Missing reference to textObject or ShowText is false, until a reference is established, will skip text when ending demo");
            showText = false;
        }

        if (stringOfDemoTrailerScene == null)
        {
            playTrailer = false;
            Debug.LogError("stringOfDemoTrailerScene is null, fill in to play trailer, until then skips trailer");
        }
    }



    public void EndDemo()
    {
        StartCoroutine(EndDemoReal());
    }

    public void CompleteFadeout()
    {
        FadeoutComplete = true;
    }

    IEnumerator PlayCutscene()
    {

        // Locks the player, stops the lower-decks ambiance and saves analytics before the cutscene
        // starts.
        PlayerData.instace.canRotate = false;
        PlayerData.instace.canMove = false;
        AmbianceController.Instance.DisableAmbiance(AmbianceZone.Main_Lowerdecks);
        EventAnalytics.SaveToFile(false);

        // Resets the time scale so the scaled one-second wait below passes at normal speed.
        Time.timeScale = 1;

        CutsceneManager.Instance.StartCutscene(3);



        Debug.Log("Playing Trailer");
        yield return new WaitForSeconds(1f);
        Debug.Log("Trailer Done");
        SceneController.LoadScene(stringOfMainMenuScene, false);

        yield return null;
    }


    IEnumerator EndDemoReal()
    {

        SaveManager.DeleteSave();

        FadeController.Instance.Fadeout(blackscreenFadeInDuration, () =>
        {
            CompleteFadeout();
        });

        // FadeoutComplete is set only by the fade callback and never reset, so a later call passes
        // this wait at once.
        yield return new WaitUntil(() => FadeoutComplete == true);

        if (showText == true)
        {
            // With the defaults the fade-in starts 1 s after the black screen and the fade-out is
            // triggered 4 s later; the fade-out itself is not waited for.
            yield return new WaitForSecondsRealtime(timeUntilTextAppears);


            endOfDemoTextAnimator.SetFloat("Duration", textFadeInDuration);
            endOfDemoTextAnimator.SetTrigger("TextFadeIn");

            yield return new WaitForSecondsRealtime(textFullyVisableDuration + textFadeInDuration);

            endOfDemoTextAnimator.SetFloat("Duration", textFadeOutDuration);
            endOfDemoTextAnimator.SetTrigger("TextFadeOut");

        }
        else
        {
            Debug.LogWarning("EndOfDemoTextAnimator is missing a reference, or ShowText is false - until a reference is established, will skip text");
        }

        if (playTrailer)
        {
            StartCoroutine(PlayCutscene());
        }

        else
        {
            Debug.Log("Wont play trailer, so changes scene to menu");
            // Without a trailer, control is given back and analytics saved before the menu scene
            // loads.
            PlayerData.instace.canRotate = true;
            PlayerData.instace.canMove = true;
            EventAnalytics.SaveToFile(false);

            SceneController.LoadScene(stringOfMainMenuScene, false);


        }

        yield return null;
    }












}
