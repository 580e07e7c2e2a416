/*
 * Plays a randomly pitched clip at this position when particles collide, gated by a flag that
 * Update re-arms every 0.75 seconds.
 */
using UnityEngine;
using FMODUnity;

public class DrippyCollision : MonoBehaviour
{
    [SerializeField] private AudioClip audioClip;
    private float timer;
    [SerializeField] private float volume = 5;
    private float minTimeBetweenSounds = 0.75f;

    private bool canPlaySound = true;

    private void OnParticleCollision(GameObject other)
    {
        if(canPlaySound)
        {
canPlaySound = false;
SoundManager.Instance.PlayRandomPitchedAudioOnLocation(audioClip, transform.position, volume, 0.9f, 1.1f, 500, 1, AudioRolloffMode.Logarithmic);
        }
    }

    private void Update()
    {
        // The timer runs continuously, so re-arming follows a fixed cadence rather than 0.75 s
        // after each sound.
        if(timer >= minTimeBetweenSounds)
        {
            canPlaySound = true;
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
