/*
 * Pairs an ambiance clip and its settings; the AudioSource field is hidden in the inspector.
 */
using UnityEngine;

[System.Serializable]
public struct AmbianceSound
{
    public AudioClip clip;
    public SoundSettings settings;
    [HideInInspector]
    public AudioSource source;
}
