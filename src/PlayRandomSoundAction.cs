/*
 * Plays one clip, picked at random from the serialized list, at this object's position through the
 * shared SoundManager. The clip plays either with a pitch drawn from the configured range or at
 * normal pitch with logarithmic rolloff.
 */
using NaughtyAttributes;
using UnityEngine;

public class PlayRandomSoundAction : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] Clips;
    [SerializeField]
    private float volume = 1;
    [SerializeField]
    private float maxDistance = 500;
    [SerializeField]
    private float minDistance = 1;
    [SerializeField]
    private bool isPitched;
    [EnableIf("isPitched")]
    [SerializeField]
    private float pitchRangeMin = 0.9f;
    [EnableIf("isPitched")]
    [SerializeField]
    private float pitchRangeMax = 1.1f;
    
    public void PlaySound()
    {
        if (Clips.Length == 0)
        {
            Debug.LogError("PlayRandomSoundAction doesn't have any sounds");
            return;
        }
        // The integer overload of Random.Range excludes its upper bound, so with three clips the
        // index is 0, 1 or 2, each equally likely.
        AudioClip clip = Clips[Random.Range(0, Clips.Length)];
        if (isPitched)
        {
            SoundManager.Instance.PlayRandomPitchedAudioOnLocation(clip, transform.position, volume, pitchRangeMin, pitchRangeMax, maxDistance, minDistance);
        }
        else
        {
            SoundManager.Instance.PlayAudioOnLocation(clip, transform.position, volume, maxDistance, minDistance, AudioRolloffMode.Logarithmic);
        }
    }
}
