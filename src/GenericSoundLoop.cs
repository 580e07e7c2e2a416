/*
 * Keeps a looping sound playing at this object's position while the object is active. It asks
 * SoundManager for a loop object on OnEnable or Start and hands it back on disable, on destroy, or
 * through DisableLoopingSound. Both start paths check loopObj first, so a loop that is already
 * held is not started twice. isDestroyed makes later callbacks return once OnDestroy has run.
 */
using UnityEngine;

public class GenericSoundLoop : MonoBehaviour
{
    [SerializeField] AudioClip LoopingSoundEffect;

    [SerializeField] float volume = 1f;
    [SerializeField] float maxDistance = 500f;

    bool isDestroyed;
    GameObject loopObj;

    private void Start()
    {
        if (gameObject.activeSelf)
        {
            if (loopObj == null)
            {
                loopObj = SoundManager.Instance.PlayLoopingAudioOnLocation(LoopingSoundEffect, transform.position, volume, maxDistance, 0.2f);
            }
        }
    }

    void OnEnable()
    {
        if (isDestroyed || loopObj != null) return;

        // SoundManager may not exist yet when OnEnable runs, in which case the loop is left to
        // Start.
        if (SoundManager.Instance != null)
        {
            loopObj = SoundManager.Instance.PlayLoopingAudioOnLocation(LoopingSoundEffect, transform.position, volume, maxDistance, 0.2f);
        }
    }

    void OnDisable()
    {
        if (isDestroyed) return;

        if (this != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.RemoveLoopingSound(loopObj);
        }
    }

    public void DisableLoopingSound()
    {
        if (isDestroyed) return;

        if (this != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.RemoveLoopingSound(loopObj);
        }
    }

    void OnDestroy()
    {
        if (this != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.RemoveLoopingSound(loopObj);
        }
        isDestroyed = true;
    }
}
