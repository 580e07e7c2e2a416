/*
 * Runs two one-time scripted sequences for the baby room. Once valveObject has been destroyed,
 * Update lowers a wall, swaps the listed walls to the dead material, shakes the screen and plays
 * the wall sound. On the player's first entry into the trigger, StrollerReveal raises the exit
 * wall, stops the crying loop, winds down the mobile, and one second later plays the reveal sound
 * at the mobile. PlayAmbience and StopAmbience start and remove that crying loop for other
 * scripts.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class BabyRoomController : MonoBehaviour
{

    [SerializeField] private Material babyroomWallmat;
    [SerializeField] private Material deadMaterial;
    [SerializeField] private List<GameObject> walls;

    [SerializeField] private float timeToChange = 0.5f;
    [SerializeField] private float screenShakeDuration = 0.65f;

    [SerializeField] private AudioClip babyCryingSound;
    [SerializeField] private AudioClip revealSound;
    [SerializeField] private AudioClip wallMoveSound;

    [SerializeField] private GameObject wallLowered;
    [SerializeField] private GameObject exitWall;
    [SerializeField] private GameObject deadFace;

    [SerializeField] private GameObject valveObject;

    [SerializeField] private float distanceChanged;
    [SerializeField] private float screenShakeAmmount;

    [SerializeField] private GameObject mobile;
    MobileController mobileController;

    bool hasActivated;
    bool wallHasActivated;



    void Start()
    {
        mobileController = mobile.GetComponent<MobileController>();
    }

    // Update is called once per frame
    void Update()
    {
        // A destroyed Unity object compares equal to null, so this fires on the frame after the
        // valve is gone, and the flag keeps it from firing again.
        if (valveObject == null && !wallHasActivated)
        {
            wallHasActivated = true;
            StartCoroutine(lowerWall());
        }

    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !hasActivated)
        {
            hasActivated = true;
            StartCoroutine(StrollerReveal());
        }
    }

    IEnumerator StrollerReveal()
    {
        // Started without waiting, so the exit wall rises while the crying stops and the mobile
        // slows down.
        StartCoroutine(CloseOffExit());
        SoundManager.Instance.RemoveLoopingSound(babyCryingSound);
        StartCoroutine(mobileController.slowDownStop());

        yield return new WaitForSeconds(1);

        SoundManager.Instance.PlayAudioOnLocation(revealSound, mobile.transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);
    }

    IEnumerator lowerWall()
    {
        ChangeWallColor();
        ShakeScreen();
        SoundManager.Instance.PlayAudio(wallMoveSound, 1f);
        float timeLowered = 0;
        while (timeLowered < timeToChange)
        {
            // Moves at 8 / timeToChange units per second; with 0.5 that is 16 units per second,
            // about 8 units in total, and the last frame may slightly overshoot.
            wallLowered.transform.position -= new Vector3(0, 8f / timeToChange * Time.deltaTime, 0);
            timeLowered += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator CloseOffExit()
    {
        ShakeScreen();
        SoundManager.Instance.PlayAudio(wallMoveSound, 1f);
        float timeLowered = 0;
        while (timeLowered < timeToChange)
        {
            exitWall.transform.position += new Vector3(0, 8f / timeToChange * Time.deltaTime, 0);
            timeLowered += Time.deltaTime;
            yield return null;
        }
    }

    private void ShakeScreen()
    {
        ScreenShake.Instance.Shake(screenShakeDuration, screenShakeAmmount, ScreenShake.ShakeCurveType.ShakeCurve);
    }

    private void ChangeWallColor()
    {
        Debug.Log(walls.Count);
        foreach (GameObject wall in walls)
        {
            Debug.Log(wall.name);
            wall.GetComponent<MeshRenderer>().material = deadMaterial;
        }
    }

    public void PlayAmbience()
    {
        SoundManager.Instance.PlayLoopingAudioOnLocation(babyCryingSound, mobile.transform.position, 0.4f, 500f, 1f);
    }

    public void StopAmbience()
    {
        SoundManager.Instance.RemoveLoopingSound(babyCryingSound);
    }
}
