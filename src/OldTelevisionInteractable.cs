/*
 * Drives a television that switches on or off with each interaction. Each switch plays a click at
 * a random pitch, then after a short delay either shows a static plane with a looping positional
 * sound, or, once the set has been turned on enough times, plays a video. Interact starts the
 * toggle coroutine, which flips the on flag at once and calls TurnOffTV or TurnOnTV after the
 * delay. Start caches an optional VideoPlayer, keeps it paused and hidden, seeks it to the start
 * time and hooks its loop-end event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using NaughtyAttributes;
using UnityEngine.Profiling;

public class OldTelevisionInteractable: Interactable
{
    [SerializeField] private GameObject staticPlaneObject;
    [SerializeField] private GameObject videoPlaneObject;
    [SerializeField] private AudioClip myrornasKrigSound;
    [SerializeField] private AudioClip interactSound;
    [SerializeField] private GameObject screenLight;

    [SerializeField] float tvCartoonVolume = 0.5f;
    [SerializeField] float krigVolume = 0.1f;
    [SerializeField] float interactVolume = 1f;
    [SerializeField] float minPitch = 0.85f;
    [SerializeField] float maxPitch = 1.075f;
    [SerializeField] float onOffDelay = 0.25f;
    [SerializeField] float videoStartTime = 17.8f;
    /// <summary>
    /// Number of turn-ons that still show static. With 2, the first two turn-ons show static and
    /// the third and every later one plays the video, since the count never resets.
    /// </summary>
    [SerializeField] int timesToInteractUntilEasterEgg = 2;

    // Private Variables
    private VideoPlayer videoPlayer;
    float pitch;
    bool tvIsOn = false;
    /// <summary>
    /// Set only when Start finds a VideoPlayer. TurnOnTV and TurnOffTV check it before touching the
    /// player, so a set without one always falls back to static.
    /// </summary>
    bool hasVideoPlayer = false;

    /// <summary>
    /// Counts turn-ons only, not turn-offs, and is shown in the inspector.
    /// </summary>
    [ShowNonSerializedField] int timesInteracted = 0;

    void Start()
    {
        if (GetComponent<VideoPlayer>() != null)
        {
            videoPlayer = GetComponent<VideoPlayer>();
            videoPlayer.playOnAwake = false;
            videoPlayer.waitForFirstFrame = true;
            videoPlayer.Pause();
            videoPlaneObject.SetActive(false);
            hasVideoPlayer = true;

            // Seeks past the opening of the clip, so the first play starts from this point.
            videoPlayer.time = videoStartTime;
            videoPlayer.loopPointReached += OnLoopPointReached;
        }
    }

    public override void Interact()
    {
        base.Interact();
        StartCoroutine(ToggleOnOffTv());
    }

    // This is were the Easter egg logic is
    IEnumerator ToggleOnOffTv()
    {
        if (interactSound != null)
        {
            pitch = Random.Range(minPitch, maxPitch);
            SoundManager.Instance.PlayAudioPitched(interactSound, interactVolume, pitch);
        }

        // The state flips before the delay, so an interact made during the delay already sees
        // the new state.
        tvIsOn = !tvIsOn;

        if (!tvIsOn)
        {
            yield return new WaitForSeconds(onOffDelay);
            TurnOffTV();
        }
        else
        {
            // The count rises before the delay, so the easter-egg check below already includes
            // this turn-on.
            timesInteracted++;
            yield return new WaitForSeconds(onOffDelay);
            TurnOnTV(timesInteracted > timesToInteractUntilEasterEgg);
        }

        yield return null;
    }

    public void TurnOffTV()
    {
        screenLight.SetActive(false);
        // Removes the looping sound that the static branch of TurnOnTV starts.
        SoundManager.Instance.RemoveLoopingSound(myrornasKrigSound);
        staticPlaneObject.SetActive(false);
        videoPlaneObject.SetActive(false);

        if (hasVideoPlayer)
        {
            // Pausing keeps the playback position, so the next video turn-on carries on from
            // there.
            if (videoPlayer.isPlaying)
            {
                videoPlayer.Pause();
            }
        }
    }

    public void TurnOnTV(bool isVideo)
    {
        screenLight.SetActive(true);

        if (hasVideoPlayer & isVideo)
        {
            videoPlayer.Play();
            videoPlaneObject.SetActive(true);
        }
        else
        {
            SoundManager.Instance.PlayLoopingAudioOnLocation(myrornasKrigSound, this.transform.position, krigVolume, 500f, 1f);
            staticPlaneObject.SetActive(true);
        }
    }

    void OnLoopPointReached(VideoPlayer source)
    {
        // Check if the event is from the correct video player
        if (source == videoPlayer)
        {
            // Jumps back to 17.8 seconds rather than to the start of the clip, so only the later
            // part repeats.
            videoPlayer.time = 17.8f;
        }
    }
}
