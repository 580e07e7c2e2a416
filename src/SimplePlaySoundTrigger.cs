/*
 * Declares inspector settings for a sound trigger: which clips to use, whether to pick one at
 * random, whether to loop, play globally or be parented under a transform, how long to play, and
 * whether to stop the sound instead.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Serialization;


public class SimplePlaySoundTrigger : MonoBehaviour
{
    [InfoBox("This script does not work atm. It have not been updated to fmod yet", EInfoBoxType.Error)]
    [SerializeField] private AudioClip[] sounds;
    [SerializeField] private bool triggerOnlyOnce;
    [SerializeField] private bool pickRandomSound;
    [SerializeField] private bool isLooping;
    [SerializeField] private bool isGlobal;
    [SerializeField] private Transform audioTransform;
    [SerializeField] private bool parentSound;
    [Header("If its a looping sound it will play for duration. if duration is 0 it will play until removed")]
    [SerializeField] private float duration;
    [Header("Will stop the audioclip from playing")]
    [SerializeField] private bool removeSound;
    
    /// <summary>
    /// Per-object state for whether the trigger has fired, plus the chosen clip and its object.
    /// </summary>
    private bool hasBeenTriggered;
    private AudioClip sound;
    private GameObject soundObj;
    /// <summary>
    /// Volume for the played clip, defaulting to full (1).
    /// </summary>
    [SerializeField] private float volume = 1;
}
