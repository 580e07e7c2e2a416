/*
 * Serializable data for ambient sound: a weighted random clip entry and per-zone settings that
 * also hold runtime state and coroutine handles. The NaughtyAttributes attributes shape how both
 * types appear in the inspector.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct RandomAmbianceSound
{
    /// <summary>
    /// The defaults apply only when this constructor is called. default(RandomAmbianceSound) and
    /// new entries in an array give a chance of 0.
    /// </summary>
    public RandomAmbianceSound(int newChance = 100, SoundSettings newSettings = default, AudioClip newClip = null)
    {
        chance = newChance;
        clip = newClip;
        settings = newSettings;
    }

    /// <summary>
    /// The value is limited to 0 through 100 in the inspector only; code can assign any int.
    /// </summary>
    [Range(0, 100)] public int chance;
    public AudioClip clip;
    public SoundSettings settings;
}

[Serializable]
public class AmbianceSettings
{
    public AmbianceZone zone;

    [Header("Random ambiance")]
    [MinMaxSlider(1, 50)]
    [AllowNesting()]
    public Vector2 timeRange = new Vector2(2, 10);

    public AmbianceSound[] ambianceSound;
    public RandomAmbianceSound[] randomSounds;

    /// <summary>
    /// Shown read-only in the inspector for watching runtime state.
    /// </summary>
    [ReadOnly][AllowNesting()] public bool randomAmbiance;
    [ReadOnly][AllowNesting()] public bool isFading;
    [ReadOnly][AllowNesting()] public bool isActive;

    /// <summary>
    /// Hidden from the inspector, and not serialized by Unity since the type is IEnumerator.
    /// </summary>
    [HideInInspector] public IEnumerator randomSoundCorutine;
    [HideInInspector] public IEnumerator fadeCoroutine;
}
