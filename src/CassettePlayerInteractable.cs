/*
 * Plays, pauses and resumes a tape clip on this object's AudioSource when interacted with, playing
 * a button click through SoundManager around each change. isPaused and hasStarted track the state.
 * Update uses hasStarted to detect the tape finishing on its own and then plays one more click.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

public class CassettePlayerInteractable : Interactable
{
    [SerializeField]
    private AudioClip cassetteTapeClip;
    
    [SerializeField]
    private AudioClip buttonSound;
    
    [SerializeField]
    private float tapeVolume = 1f;
    [SerializeField]
    private float buttonVolume = 1f;

   

    private AudioSource audioSource;

    private bool isPaused;
    private bool hasStarted;

    public override void Interact()
    {
        base.Interact();
        
        // Without an AudioSource, which Start looks up, interaction does nothing.
        if(audioSource != null)
            StartCoroutine(PlayPauseTape());

    }

    private void UpdateAudioSourceVars()
    {
        audioSource.clip = cassetteTapeClip;
        audioSource.volume = tapeVolume;
    }

    void Start()
    {
        if (GetComponent<AudioSource>() != null)
        {
            audioSource = GetComponent<AudioSource>();
            UpdateAudioSourceVars();
        }
        else
        {
            Debug.LogError("Missing audiosource component on object : " + this.gameObject.name);
        }
        
       
    }

    private void Update()
    {
        // hasStarted is set only while the tape should be playing, so a stopped source here with
        // isPaused false means the clip ended, not that the player paused it.
        if (hasStarted)
        {
            if (!audioSource.isPlaying && !isPaused)
            {
                
                SoundManager.Instance.PlayAudioOnLocation(buttonSound, transform.position, buttonVolume,35,1,AudioRolloffMode.Logarithmic);
                hasStarted = false;
            }
        }
    }

    IEnumerator PlayPauseTape()
    {
        // Reapplied on each press so inspector changes to the clip or volume take effect.
        UpdateAudioSourceVars();

        // Three states are read from isPlaying and isPaused. Stopped starts after a 0.5 s click
        // lead-in, playing pauses after 0.125 s, and paused resumes after 0.125 s and clicks 0.05
        // s later.
        if (!audioSource.isPlaying && !isPaused) // Not playing and not paused
        {
            
            SoundManager.Instance.PlayAudioOnLocation(buttonSound, transform.position,buttonVolume,35,1,AudioRolloffMode.Logarithmic);
            
            yield return new WaitForSeconds(.5f);
            
           
            audioSource.Play();
            Debug.Log("Playing");
            
            hasStarted = true;
        }
        else if (audioSource.isPlaying && !isPaused) // Currently playing, pause it
        {
            

            SoundManager.Instance.PlayAudioOnLocation(buttonSound, transform.position,buttonVolume,35,1,AudioRolloffMode.Logarithmic);
            
            yield return new WaitForSeconds(.125f);
            audioSource.Pause();
            isPaused = true;
            Debug.Log("Pausing");
            hasStarted = false;
        }
        else if (!audioSource.isPlaying && isPaused) // Paused, unpause it
        {
            
            
            yield return new WaitForSeconds(.125f);
            audioSource.UnPause();
            yield return new WaitForSeconds(.05f);
            SoundManager.Instance.PlayAudioOnLocation(buttonSound, transform.position,buttonVolume,35,1,AudioRolloffMode.Logarithmic);
            isPaused = false;
            hasStarted = true;
            Debug.Log("Unpausing");
        }
        else
        {
            // Playing while flagged as paused matches no case and does nothing.
            yield return null;
        }
    }
}
