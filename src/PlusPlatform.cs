/*
 * Pressing this raises the linked Platform by one step and plays a click at pitch 0.75–1.25 and
 * 0.125 volume. The click plays even when the platform ignores the request.
 */
using TMPro;
using UnityEngine;

public class PlusPlatform : Interactable
{
    AudioSource audioSource;
    [SerializeField] AudioClip interactSound;
    [SerializeField] public Platform platform; 

    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();

    }

    public override void Interact()
    {
        base.Interact();

        platform.IncreaseHeight();

        InteractSound();
    }


    void InteractSound()
    {
        float firstRandom = Random.Range(0.75f, 1.25f);

        audioSource.pitch = firstRandom;
        audioSource.PlayOneShot(interactSound, 0.125f);

    }
}
