/*
 * Plays clips through an assigned AudioSource, either as one-shots or as a loop that is toggled on
 * and off. The clip is either a single clip or a random pick from an array. Start clears the
 * source's clip and autoplay so that it only sounds through these methods. hasPaused tracks
 * whether a stopped loop should resume rather than restart.
 */
using System;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;

public class PlaySoundEvent : MonoBehaviour
{
    [InfoBox("This script is used to play sounds from events and scripts. \nTheres two ways to use it. Theres play sound and ToggleLooping. \nDon't use a clip on the audiosource use the clip function of the script instead \nPlay on awake is automatically turned off\nDO NOT FORGET TO ADD AUDIOMIXER")]
    [Required("You need to assign a audiosource to this component")]
    [SerializeField] AudioSource audioSource;
    [SerializeField] bool useMultipleSounds;
    [HideIf("useMultipleSounds")]
    [SerializeField] AudioClip clip;
    [ShowIf("useMultipleSounds")]
    [SerializeField] AudioClip[] clips;
    [SerializeField] bool useRandomPitch;
    [MinMaxSlider(0f, 2f)]
    [ShowIf("useRandomPitch")]
    [SerializeField] Vector2 minMaxPitch = new Vector2(1, 1);
    [ShowIf("useMultipleSounds")]
    [SerializeField] bool loopingNewSoundEveryStart;
    bool hasPaused;

    void Start()
    {
        if (audioSource == null) { return; }
        audioSource.playOnAwake = false;
        audioSource.clip = null;
        audioSource.Stop();
    }

    //Plays a sound effect manually. Remember to use the attached audioclip container
    public void PlaySound() 
    {
        if (audioSource == null) 
        {
            Debug.LogError("PlaySoundEvent on " + gameObject.name + " has no audiosource! No sound will be played", this);
            return;
        }
        // Refuses to play when the selected mode has nothing to play, whether that is a null or
        // empty array or a missing single clip.
        if ((useMultipleSounds && (clips == null || (clips != null && clips.Length == 0))) || (!useMultipleSounds && clip == null))
        {
            Debug.LogError("Audioclips is not correctly assigned on PlaySoundEvent on " + gameObject.name + ", No sound will be played.", this);
            return;
        }

        if (useRandomPitch)
        {
            // The pitch stays on the source after the call, so it also affects later loops until
            // it is changed again.
            audioSource.pitch = UnityEngine.Random.Range(minMaxPitch.x, minMaxPitch.y);
        }
        
        // The integer Random.Range excludes its maximum, so the index is always between 0 and
        // Length - 1.
        audioSource.PlayOneShot(useMultipleSounds ? clips[UnityEngine.Random.Range(0, clips.Length)] : clip);
    }

    //Turns looping on and off when called.
    public void ToggleLoopingSound()
    {
        audioSource.loop = true;
        if (!audioSource.isPlaying)
        {
            StartLoop();
        }
        else
        {
            StopLoop();
        }
    }

    //Called by the togglelooping func to start it.
    void StartLoop() 
    {
        audioSource.loop = true;
        // A clip is only picked when none is set yet, or when each start should choose a new
        // random clip.
        if (audioSource.clip == null || (useMultipleSounds && loopingNewSoundEveryStart))
        {
            audioSource.clip = useMultipleSounds ? clips[UnityEngine.Random.Range(0, clips.Length)] : clip;
        }
        // Once it is set, hasPaused stays true, so every later start uses UnPause.
        if (hasPaused)
        {
            audioSource.UnPause();
        }
        else
        {
            audioSource.Play();
        }
    }

    //Called by the togglelooping func to stop it.
    void StopLoop() 
    {
        // Stop, rather than Pause, makes the next start play from the beginning with the newly
        // chosen clip.
        if (loopingNewSoundEveryStart)
        {
            audioSource.Stop();
        }
        else
        {
            audioSource.Pause();
            hasPaused = true;
        }
    }
}
