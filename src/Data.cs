/*
 * Serializable data holders for audio playback parameters, edited in the Unity inspector.
 * AudioData groups per-sound settings: a clip or clip pool, mixer routing, priority, pitch, pan,
 * spatial blend, 3D rolloff, distance bounds and an optional random pitch range. SoundSettings is
 * a small value type bundling volume, a global flag and a max distance.
 */
using System;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Audio;

[Serializable]
public class AudioData
{
    public bool isGlobal;

    [Range(0, 1)]
    public float volume = 1;

    public AudioClip clip;
    public AudioClip[] clipPool;

    /// <summary>
    /// Hidden from the inspector, so these are meant to be set from code rather than stored on the
    /// asset.
    /// </summary>
    [HideInInspector] public bool loop;

    [HideInInspector] public Vector3 positionToPlay = Vector3.zero;

    public AudioMixerGroup mixerGroup;

    [Range(0, 256)]
    public int priority = 128;

    [Range(-3f, 3f)]
    public float pitch = 1;

    [Range(-1, 1)]
    public float stereoPan;

    [Range(0, 1)]
    public float spatialBlend;

    [Serializable]
    public class ThirdDSoundSettings
    {
        public AudioRolloffMode rolloffMode;
        
        [Range(0, 5)]
        public float dopplerLevel = 1;
        
        [Range(0, 360)]
        public int spread;
    }

    public ThirdDSoundSettings sound3DSettings = new ThirdDSoundSettings();

    public float maxDistance = 500;
    public float minDistance = 1;

    public bool isPitchRandom;
    
    /// <summary>
    /// ShowIf looks the flag up by this string, so renaming isPitchRandom needs this literal
    /// changed too.
    /// </summary>
    [ShowIf("isPitchRandom")]
    public float pitchMin = .9f;
    [ShowIf("isPitchRandom")]
    public float pitchMax = 1.1f;
}

[Serializable]
public struct SoundSettings
{
    public float volume;
    public bool isGlobal;
    public float maxDistance;
    /// <summary>
    /// The optional-argument defaults apply only when this constructor is called; a bare new
    /// SoundSettings() uses the struct's implicit constructor and yields all zeros and false.
    /// </summary>
    public SoundSettings(float newVolume = 1, bool newIsGlobal = false, float newMaxDistance = 500)
    {
        volume = newVolume;
        isGlobal = newIsGlobal;
        maxDistance = newMaxDistance;
    }
}
