/*
 * Plays a timed reveal of six lines and a final point, ticking a pitched pcSound at the player's
 * position with shorter gaps and lower pitch at each step. It then beeps the final point at
 * pcLocation in an endless loop, and DoorOpenActions stops all of it while leaving the final point
 * lit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenRoomPuzzleController : Interactable
{
    [SerializeField] private AudioClip pcSound;
    private int numberOfActivations;

    [SerializeField] private GameObject point1;
    [SerializeField] private GameObject point2;
    [SerializeField] private GameObject point3;
    [SerializeField] private GameObject point4;
    [SerializeField] private GameObject pointFinal;

    [SerializeField] private GameObject line1;
    [SerializeField] private GameObject line2;
    [SerializeField] private GameObject line3;
    [SerializeField] private GameObject line4;
    [SerializeField] private GameObject line5;
    [SerializeField] private GameObject line6;
    [SerializeField] private float waitTimeFinal = 1f;
    [SerializeField] private float pcVolume = .5f;
    [SerializeField] private float minPitch = .9f;
    [SerializeField] private float maxPitch = 1.1f;
    [SerializeField] private float pitch = 1.2f;
    private AudioSource audioSource;

    [SerializeField] private float beepWaitTime = 1f;
    [SerializeField] private float beepVolume = 1f;
    [SerializeField] private AudioClip beepSound;


    [SerializeField] private GameObject pcLocation;


    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Each cycle lights the point and plays beepSound at pcLocation, waits beepWaitTime, turns the
    /// point off for half that, then starts a new cycle.
    /// </summary>
    private IEnumerator Beep()
    {
        pointFinal.SetActive(true);
        SoundManager.Instance.PlayAudioOnLocation(beepSound, pcLocation.transform.position, beepVolume, 500f);
        yield return new WaitForSeconds(beepWaitTime);
        pointFinal.SetActive(false);
        yield return new WaitForSeconds(beepWaitTime / 2f);
        StartCoroutine(Beep());
    }

    private IEnumerator StartFinalSequence()
    {
        // Interaction is switched off for the whole sequence, and nothing in this class switches
        // it back on.
        CanInteract = false;
        // The serialized waitTimeFinal never delays anything here: the first wait is a fixed 2 s,
        // and every later wait follows an AccelerateFinalSequence call, giving 2, 1, 0.67, 0.5,
        // 0.4 and again 0.4 s.
        yield return new WaitForSeconds(2f);
        line1.SetActive(true);
        PlayFinalSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line2.SetActive(true);
        PlayFinalSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line3.SetActive(true);
        PlayFinalSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line4.SetActive(true);
        PlayFinalSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line5.SetActive(true);
        PlayFinalSequenceAudio();
        AccelerateFinalSequence();
        yield return new WaitForSeconds(waitTimeFinal);
        line6.SetActive(true);
        PlayFinalSequenceAudio();
        yield return new WaitForSeconds(waitTimeFinal);
        pointFinal.SetActive(true);
        PlayFinalSequenceAudio();
        AccelerateFinalSequence();
        StartCoroutine(Beep());
    }

    private void AccelerateFinalSequence()
    {
        numberOfActivations++;
        // The n-th call gives 2/n seconds, and tick pitch starts at the serialized 1.2 and drops
        // 0.085 per call.
        waitTimeFinal = 2f / Mathf.Pow(numberOfActivations, 1f);
        pitch -= 0.085f;
    }

    private void PlayFinalSequenceAudio()
    {
        SoundManager.Instance.PlayPitchedAudioOnLocation(pcSound, PlayerData.instace.playerTransform.position, pcVolume, pitch);
    }

    public void DoorOpenActions()
    {
        // Stopping every coroutine can end the beep loop mid-cycle, so the point is forced on to
        // stay visible.
        StopAllCoroutines();
        pointFinal.SetActive(true);
    }

    private IEnumerator FloppyDiskPcSound()
    {
        yield return new WaitForSeconds(.1f);
        SoundManager.Instance.PlayAudio(pcSound, 1f);
    }
}
