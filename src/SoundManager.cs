using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Scene singleton for AudioClip sounds. Every sound gets its own child GameObject with an
/// AudioSource routed to Mixer. One-shots destroy their object when the clip has played; looping
/// sounds are kept until RemoveLoopingSound or RemoveAllLoopingSound. While isOn is false no new
/// sound starts.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    public AudioMixerGroup Mixer;
    public bool isOn = true;

    private List<GameObject> loopingSounds = new List<GameObject>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogError("MORE THAN ONE SoundManager IN THE SCENE", this);
            return;
        }
        Instance = this;
    }

    public void PlayAudio(AudioClip clip, float volume = 1f)
    {
        PlayOneShot(clip, transform.position, volume, 1f, 0f, 500f, 1f, AudioRolloffMode.Logarithmic);
    }

    public void PlayAudioPitched(AudioClip clip, float volume, float pitch)
    {
        PlayOneShot(clip, transform.position, volume, pitch, 0f, 500f, 1f, AudioRolloffMode.Logarithmic);
    }

    /// <summary>
    /// Slot 4 (minDistance) is the audible range and slot 5 (maxDistance) the full-volume radius,
    /// as the callers pass them (500, 1).
    /// </summary>
    public void PlayAudioOnLocation(AudioClip clip, Vector3 position, float volume = 1f, float minDistance = 500f, float maxDistance = 1f, AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic)
    {
        PlayOneShot(clip, position, volume, 1f, 1f, minDistance, maxDistance, rolloffMode);
    }

    public void PlayPitchedAudioOnLocation(AudioClip clip, Vector3 position, float volume, float pitch, float maxDistance = 500f, float minDistance = 1f)
    {
        PlayOneShot(clip, position, volume, pitch, 1f, maxDistance, minDistance, AudioRolloffMode.Logarithmic);
    }

    public void PlayRandomPitchedAudioOnLocation(AudioClip clip, Vector3 position, float volume, float minPitch, float maxPitch, float maxDistance, float minDistance = 1f, AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic)
    {
        PlayOneShot(clip, position, volume, Random.Range(minPitch, maxPitch), 1f, maxDistance, minDistance, rolloffMode);
    }

    public GameObject PlayLoopingAudioOnLocation(AudioClip clip, Vector3 position, float volume = 1f, float maxDistance = 500f, float minDistance = 1f)
    {
        return StartLoop(clip, position, volume, 1f, maxDistance, minDistance);
    }

    /// <summary>
    /// A looping sound that removes itself after duration seconds.
    /// </summary>
    public GameObject PlayLoopingAudioOnLocation(AudioClip clip, float duration, Vector3 position, float volume = 1f, float maxDistance = 500f, float minDistance = 1f)
    {
        GameObject loop = StartLoop(clip, position, volume, 1f, maxDistance, minDistance);
        StartCoroutine(RemoveAfter(loop, duration));
        return loop;
    }

    /// <summary>
    /// A 2D loop heard the same everywhere; the returned object carries its AudioSource.
    /// </summary>
    public GameObject PlayGlobalLoopingSound(AudioClip clip, float volume = 1f)
    {
        return StartLoop(clip, transform.position, volume, 0f, 500f, 1f);
    }

    /// <summary>
    /// Removes every loop playing this clip. A null clip or one with no loop does nothing.
    /// </summary>
    public void RemoveLoopingSound(AudioClip clip)
    {
        if (clip == null)
            return;

        foreach (GameObject loop in loopingSounds.ToArray())
        {
            if (loop == null || loop.GetComponent<AudioSource>().clip == clip)
            {
                RemoveLoopingSound(loop);
            }
        }
    }

    /// <summary>
    /// Removes one loop. Null, an object that is not a loop or an already removed loop does nothing.
    /// </summary>
    public void RemoveLoopingSound(GameObject loop)
    {
        if (loopingSounds.Remove(loop) && loop != null)
        {
            Destroy(loop);
        }
    }

    public void RemoveAllLoopingSound()
    {
        foreach (GameObject loop in loopingSounds.ToArray())
        {
            RemoveLoopingSound(loop);
        }
        loopingSounds.Clear();
    }

    private void PlayOneShot(AudioClip clip, Vector3 position, float volume, float pitch, float spatialBlend, float range, float fullVolumeRadius, AudioRolloffMode rolloffMode)
    {
        if (!isOn || clip == null)
            return;

        AudioSource source = CreateSource(clip.name + " (one shot)", clip, position, volume, pitch, spatialBlend, range, fullVolumeRadius, rolloffMode);
        source.Play();
        Destroy(source.gameObject, clip.length / pitch);
    }

    private GameObject StartLoop(AudioClip clip, Vector3 position, float volume, float spatialBlend, float range, float fullVolumeRadius)
    {
        AudioSource source = CreateSource((clip != null ? clip.name : "Empty") + " (looping)", clip, position, volume, 1f, spatialBlend, range, fullVolumeRadius, AudioRolloffMode.Logarithmic);
        source.loop = true;
        if (isOn)
        {
            source.Play();
        }
        loopingSounds.Add(source.gameObject);
        return source.gameObject;
    }

    private AudioSource CreateSource(string objectName, AudioClip clip, Vector3 position, float volume, float pitch, float spatialBlend, float range, float fullVolumeRadius, AudioRolloffMode rolloffMode)
    {
        GameObject holder = new GameObject(objectName);
        holder.transform.SetParent(transform);
        holder.transform.position = position;

        AudioSource source = holder.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.outputAudioMixerGroup = Mixer;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.spatialBlend = spatialBlend;
        source.maxDistance = range;
        source.minDistance = fullVolumeRadius;
        source.rolloffMode = rolloffMode;
        return source;
    }

    private System.Collections.IEnumerator RemoveAfter(GameObject loop, float duration)
    {
        yield return new WaitForSeconds(duration);
        RemoveLoopingSound(loop);
    }
}
