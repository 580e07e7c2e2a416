/*
 * Pitch and volume of this object's AudioSource wind down whenever AudioSlowDownManager raises its
 * static event. The handler subscribes in Start and unsubscribes in OnDestroy, so a destroyed
 * object stays off the event.
 */
using DG.Tweening;
using UnityEngine;

public class AudioSlowDown : MonoBehaviour
{
    AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        AudioSlowDownManager.OnAudioSlowDown += SlowAudio;
    }

    private void OnDestroy()
    {
        AudioSlowDownManager.OnAudioSlowDown -= SlowAudio;
    }

    public void SlowAudio()
    {
        // Pitch reaches 0 after 5 seconds while volume takes 10 seconds, so the sound is pitched
        // fully down before it finishes fading out.
        GetComponent<AudioSource>().DOPitch(0f, 5f).SetEase(Ease.InCirc);
        GetComponent<AudioSource>().DOFade(0f, 10f).SetEase(Ease.OutCirc);
    }
}
