/*
 * Lets an event call AudioManager.PauseSounds with false.
 */
using UnityEngine;

public class ResetAudioStateAction : MonoBehaviour
{
    public void ResetAudioState() => AudioManager.PauseSounds(false);
}
