/*
 * Plays one sound clip at this object's position through the SoundManager singleton for each step
 * of fishing, with one public method per step: picking up, laying down, holding, casting, hitting
 * water, reeling, catching and missing.
 */
using UnityEngine;

public class FishingController : MonoBehaviour
{
    [Header("Sounds")]
    [SerializeField]
    AudioClip pickUpSound;
    [SerializeField]
    AudioClip layDownSound;
    [SerializeField]
    AudioClip CastLineSound;
    [SerializeField]
    AudioClip hitWaterSound;
    [SerializeField]
    AudioClip bobbingSound;
    [SerializeField]
    AudioClip fishOnLineSound;
    [SerializeField]
    AudioClip strugglingSound;
    [SerializeField]
    AudioClip failedSound;
    [SerializeField]
    AudioClip successSound;

    

    public void PickUpRod()
    {
        SoundManager.Instance.PlayAudioOnLocation(pickUpSound, transform.position);
    }
    public void RemoveRod()
    {
        SoundManager.Instance.PlayAudioOnLocation(layDownSound, transform.position);
    }
    /// <summary>
    /// Holding the rod plays the bobbing clip.
    /// </summary>
    public void HoldRod()
    {
        SoundManager.Instance.PlayAudioOnLocation(bobbingSound, transform.position);
    }

    public void CastLine()
    {
        SoundManager.Instance.PlayAudioOnLocation(CastLineSound, transform.position);
    }

    public void HitWater()
    {
        SoundManager.Instance.PlayAudioOnLocation(hitWaterSound, transform.position);
    }
    /// <summary>
    /// Trying to reel in plays the struggling clip.
    /// </summary>
    public void TryReelIn()
    {
        SoundManager.Instance.PlayAudioOnLocation(strugglingSound, transform.position);
    }

    public void Caught()
    {
        SoundManager.Instance.PlayAudioOnLocation(successSound, transform.position);
    }

    public void Missed()
    {
        SoundManager.Instance.PlayAudioOnLocation(failedSound, transform.position);
    }
}
