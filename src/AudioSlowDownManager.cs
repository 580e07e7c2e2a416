/*
 * Pressing L raises a static event that every subscribed listener, such as AudioSlowDown, handles.
 */
using UnityEngine;

public class AudioSlowDownManager : MonoBehaviour
{
    public delegate void AudioSlowDownDelegate();
    public static event AudioSlowDownDelegate OnAudioSlowDown;

    public void TriggerSlowAudio()
    {
        // With no subscribers the event is null and nothing happens.
        OnAudioSlowDown?.Invoke();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            TriggerSlowAudio();
        }
    }
}
