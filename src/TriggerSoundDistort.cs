/*
 * Slows the assigned audio the first time the player enters this trigger. hasTriggered makes every
 * later entry do nothing.
 */
using UnityEngine;

public class TriggerSoundDistort : MonoBehaviour
{
    [SerializeField] private AudioSlowDown audioSlowdown;
    private bool hasTriggered;
    private void OnTriggerEnter(Collider other)
    {
        if (!hasTriggered && other.CompareTag("Player"))
        {
            hasTriggered = true;
            audioSlowdown.SlowAudio();
        }
           
    }
}
