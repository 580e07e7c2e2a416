/*
 * Fades the AudioSource on this object up from silence to its starting volume, then removes
 * itself.
 */
using UnityEngine;

public class AudioFadeIn : MonoBehaviour
{
    [SerializeField] private float fadeSpeed = 0.5f;

    private AudioSource source;
    private float volume;
    private float endVolume;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
        volume = source.volume;
        // The lerp only approaches the target, so the fade stops at 90% and then snaps to full
        // volume.
        endVolume = volume * 0.9f;
        source.volume = 0;
    }

    void Update()
    {
        source.volume = Mathf.Lerp(source.volume, volume, fadeSpeed * Time.deltaTime);
        if (source.volume >= endVolume)
        {
            source.volume = volume;
            Destroy(this);
        }
    }
}
