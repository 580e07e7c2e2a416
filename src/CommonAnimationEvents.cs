/*
 * Animation-event handlers that play a sound or shake the screen; SetVolume and SetShakeMagnitude
 * affect only the next call, after which values revert to 1 and 0.2.
 */
using UnityEngine;

public class CommonAnimationEvents : MonoBehaviour
{
    public float volume = 1;
    public float magnitude = .2f;
    public void PlaySound(AudioClip clip)
    {
        SoundManager.Instance.PlayAudio(clip, volume);
        volume = 1f;
    }

    public void SetVolume(float newVolume)
    {
        volume = newVolume;
    }

    public void Screenshake(float duration)
    {
        ScreenShake.Instance.Shake(duration, magnitude, ScreenShake.ShakeCurveType.ShakeCurve);
        magnitude = .2f;
    }

    public void SetShakeMagnitude(float newMagnitude)
    {
        magnitude = newMagnitude;
    }
}
