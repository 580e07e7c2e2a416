/*
 * Runs a teaser sequence: on start it freezes player movement and rotation, and ten seconds later
 * it triggers the animator, starts the video and activates the pole. Pressing L triggers the
 * animation and the video at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class TeaserController : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private VideoPlayer videoplayer;

    [SerializeField]
    private float volume;

    [SerializeField]
    private GameObject pole;

    void Start()
    {
        StartCoroutine(VideoCountdown());

        PlayerData.instace.canMove = false;
        PlayerData.instace.canRotate = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The L key does not cancel the countdown, so the trigger and Play still run again at ten
        // seconds.
        if(Input.GetKeyDown(KeyCode.L))
        {
            PlayAnimation();
            videoplayer.Play();
        }
        
        // Volume is applied to audio track 0 every frame, so changes to the field take effect
        // during playback.
        videoplayer.SetDirectAudioVolume(0, volume);
    }

    IEnumerator VideoCountdown()
    {
        yield return new WaitForSeconds(10f);
        PlayAnimation();
        videoplayer.Play();
        pole.SetActive(true);
    }

    public void PlayAnimation()
    {
        animator.SetTrigger("Trigger");
    }
}
