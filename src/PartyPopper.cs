/*
 * On each F press, moves the particle system to the party point, plays it, and plays the horn
 * sound at full volume.
 */
using UnityEngine;

public class PartyPopper : MonoBehaviour
{
    [SerializeField] private ParticleSystem partyPatSyt;
    [SerializeField] private AudioClip partyHornSound;
    [SerializeField] private Transform partyPlace;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            Party();
        }
    }

    private void Party()
    {
        partyPatSyt.transform.position = partyPlace.transform.position;
        partyPatSyt.Play();

        SoundManager.Instance.PlayAudio(partyHornSound, 1f);
    }
}
