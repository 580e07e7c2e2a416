/*
 * Runs a live demo in stages, each started by a number key. Start hides the listed objects, sends
 * the main camera into a render texture shown on a RawImage, turns the SoundManager off and stops
 * footsteps. After that, keys 1 to 6 each run one stage: reveal the hidden objects, raise the
 * water, reveal the gameplay objects, show the viewmodel canvas, start sound, and switch to the
 * second texture. Key 7 only sets its flag. Each stage has a bool that is set when its key is
 * first pressed, so a repeat press does nothing. The F key fires the party effect with no guard,
 * as often as it is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReportLiveDemoController : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem partySystem;
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private Transform partyPlace;
    [SerializeField]
    private RenderTexture reportLiveTex;
    [SerializeField]
    private RenderTexture bridezoTex;
    [SerializeField]
    private GameObject water;
    [SerializeField]
    private GameObject globalVolume;
    [SerializeField]
    private GameObject rawImage;
    [SerializeField]
    private List<GameObject> hiddenObjects;
    [SerializeField]
    private List<GameObject> gameplayObjects;
    [SerializeField]
    private Material cameraMat;
    /// <summary>
    /// Filled in Start from the water Renderer's material property, which gives this renderer its
    /// own material instance.
    /// </summary>
    private Material waterMat;
    [SerializeField]
    private float waterMoveTime = 5f;
    [SerializeField]
    private Canvas viewmodelCanvas;
    [SerializeField]
    private AudioClip partyHornSound;
    [SerializeField]
    private AudioClip ambiance1;
    [SerializeField]
    private AudioClip ambiance2;

    [SerializeField, Header("Water move vars")]
    private Vector3 waterStartingPos;
    [SerializeField]
    private Vector3 waterEndingPos;
    /// <summary>
    /// These flags are serialized, so a flag ticked in the inspector stops that stage from ever
    /// running.
    /// </summary>
    [SerializeField, Header("OnlyOnceBools")]
    private bool stage1, stage2, stage3, stage4, stage5, stage6, stage7;

    [SerializeField]
    private FootstepsScript footsteps;

    // Start is called before the first frame update
    void Start()
    {
        // Everything in the list starts inactive so that stage 1 can switch the objects back on
        // one at a time.
        foreach (var hiddenObject in hiddenObjects)
        {
            hiddenObject.SetActive(false);
        }

        // The RawImage shows the camera's render texture with no material; stage 6 swaps the
        // texture, the camera target and the material together.
        rawImage.GetComponent<RawImage>().texture = reportLiveTex;
        rawImage.GetComponent<RawImage>().material = null;
        mainCamera.targetTexture = reportLiveTex;

        // Sound stays off until stage 5 turns it back on.
        SoundManager.Instance.isOn = false;

        footsteps.SetCanPlayFootsteps(false);

        waterMat = water.GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) && !stage1)
        {
            stage1 = true;
            StartCoroutine(TurnOnHidden());
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) && !stage2)
        {
            stage2 = true;
            StartCoroutine(TurnOnWater());
        }

        if (Input.GetKeyDown(KeyCode.Alpha3) && !stage3)
        {
            StartCoroutine(TurnOnGameplay());
            stage3 = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha4) && !stage4)
        {
            TurnOnViewmodel();
            stage4 = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha5) && !stage5)
        {
            TurnOnSound();
            stage5 = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha6) && !stage6)
        {
            StartCoroutine(TurnOnBridezoMode());
            stage6 = true;
        }

        if (Input.GetKeyDown(KeyCode.Alpha7) && !stage7)
        {
            // Stage 7 only records the key press and starts nothing.
            stage7 = true;
        }

        // The party key has no stage flag, so each press plays the particles and horn again.
        if (Input.GetKeyDown(KeyCode.F))
        {
            Party();
        }
    }

    IEnumerator TurnOnWater()
    {
        water.SetActive(true);
        water.transform.localPosition = waterStartingPos;

        // smoothly lerp from waterStartingPos to waterEndingPos over waterMoveTime 
        float elapsedTime = 0f;
        // Moves the water by elapsed time rather than by frame count: with waterMoveTime 5, the
        // water is halfway after 2.5 seconds. If waterMoveTime is 0 or less, the loop is skipped
        // and the snap below places the water at once.
        while (elapsedTime < waterMoveTime)
        {
            water.transform.localPosition = Vector3.Lerp(waterStartingPos, waterEndingPos, (elapsedTime / waterMoveTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The loop stops as soon as elapsed reaches waterMoveTime, while the last lerp fraction
        // was still below 1, so the exact end position is set here.
        water.transform.localPosition = waterEndingPos;
        yield return null;

        Debug.Log("Turn on water");
    }

    IEnumerator TurnOnHidden()
    {
        foreach (var hiddenObject in hiddenObjects)
        {
            hiddenObject.SetActive(true);
            // This wait is shorter than a typical frame, so objects turn on at about one per
            // frame.
            yield return new WaitForSeconds(0.0025f);
        }

        Debug.Log("Turn on Assets");
    }

    IEnumerator TurnOnGameplay()
    {
        foreach (var gameplayObject in gameplayObjects)
        {
            gameplayObject.SetActive(true);
            // A wait of 0.05 seconds reveals about 20 gameplay objects per second.
            yield return new WaitForSeconds(0.05f);
        }

        Debug.Log("Turn on Gameplay");
    }

    void TurnOnViewmodel()
    {
        viewmodelCanvas.enabled = true;
        Debug.Log("Turn on viewmodel");
    }

    IEnumerator TurnOnBridezoMode()
    {
        rawImage.GetComponent<RawImage>().texture = bridezoTex;
        mainCamera.targetTexture = bridezoTex;
        // Unlike the starting view, this mode draws the RawImage through cameraMat.
        rawImage.GetComponent<RawImage>().material = cameraMat;
        Debug.Log("Turn on bridezo mode");
        yield return null;
    }

    void TurnOnSound()
    {
        SoundManager.Instance.isOn = true;
        // Starts two ambiance clips as global loops at the same time.
        SoundManager.Instance.PlayGlobalLoopingSound(ambiance1);
        SoundManager.Instance.PlayGlobalLoopingSound(ambiance2);
        footsteps.SetCanPlayFootsteps(true);

        Debug.Log("Turn on sound");
    }

    void Party()
    {
        // The particle system is moved to partyPlace before each play, so the burst always starts
        // there.
        partySystem.transform.position = partyPlace.transform.position;
        partySystem.Play();
        SoundManager.Instance.PlayAudio(partyHornSound);
    }
}
