/*
 * Plays a clip through SoundManager when an object tagged Player enters the trigger. Three
 * inspector flags pick one of six modes: once, repeated with a cooldown, or looping, each either
 * at locationToPlayAudio or non-positional. OnTriggerEnter tests each combination in turn. The
 * conditions are mutually exclusive, so at most one mode starts per entry.
 */
using System.Collections;
using UnityEngine;

public class GenereicAudioTrigger : MonoBehaviour
{
    [SerializeField] private AudioClip audioClip;
    [SerializeField] private bool playOnLocation = false;
    /// <summary>
    /// Needed whenever playOnLocation is set. Its position is read again at each repeat, so a
    /// moving transform moves later plays.
    /// </summary>
    [SerializeField] private Transform locationToPlayAudio;
    [SerializeField] private bool repeatXAmountOfTimes = false;
    /// <summary>
    /// Number of plays in repeat mode; 0 or less plays nothing.
    /// </summary>
    [SerializeField] private int repeatAmount;
    /// <summary>
    /// Seconds waited after each repeat play, the last one included.
    /// </summary>
    [SerializeField] private float repeatCooldown;
    [SerializeField] private bool loop;

    /// <summary>
    /// Passed as the volume to every SoundManager call.
    /// </summary>
    [SerializeField] private float volume = 1;

    void Start()
    {
        
    }

    /// <summary>
    /// Runs on every Player entry, so repeated entries start more playback. With
    /// repeatXAmountOfTimes false, the clip plays a single time. With loop true and
    /// repeatXAmountOfTimes true, nothing plays.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (playOnLocation && !repeatXAmountOfTimes && !loop)
            {
                PlayAudioOnLocationOnce();
            }

            if (!playOnLocation && !repeatXAmountOfTimes && !loop)
            {
                PlayAudioOnce();
            }

            if (playOnLocation && repeatXAmountOfTimes && !loop)
            {
                StartCoroutine(PlayAudioOnLocationRepeatedlyWithDelay());
            }

            if (!playOnLocation && repeatXAmountOfTimes && !loop)
            {
                StartCoroutine(PlayAudioRepeatedlyWithDelay());
            }

            if (playOnLocation && !repeatXAmountOfTimes && loop)
            {
                PlayLoopingAudioOnLocation();
            }

            if (!playOnLocation && !repeatXAmountOfTimes && loop)
            {
                PlayLoopingAudio();
            }
        }
    }

    private void PlayAudioOnLocationOnce()
    {
        SoundManager.Instance.PlayAudioOnLocation(audioClip, locationToPlayAudio.position, volume, 500, 1);
    }

    private void PlayAudioOnce()
    {
        SoundManager.Instance.PlayAudio(audioClip, volume);
    }

    private void PlayLoopingAudioOnLocation()
    {
        SoundManager.Instance.PlayLoopingAudioOnLocation(audioClip, locationToPlayAudio.position, volume, 500, 1);
    }


    IEnumerator PlayAudioOnLocationRepeatedlyWithDelay()
    {
        // Each play is followed by a repeatCooldown wait. For example, 3 plays with a 2 s cooldown
        // start at 0, 2 and 4 s.
        for (int i = 0; i < repeatAmount; i++)
        {
            SoundManager.Instance.PlayAudioOnLocation(audioClip, locationToPlayAudio.position, volume, 500, 1);
            yield return new WaitForSeconds(repeatCooldown);
        }
    }
    IEnumerator PlayAudioRepeatedlyWithDelay()
    {
        for (int i = 0; i < repeatAmount; i++)
        {
            SoundManager.Instance.PlayAudio(audioClip, volume);
            yield return new WaitForSeconds(repeatCooldown);
        }
    }

    private void PlayLoopingAudio()
    {
        SoundManager.Instance.PlayGlobalLoopingSound(audioClip, volume);
    }
}
