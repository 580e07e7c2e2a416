/*
 * Plays a one-shot sound at this object's position plus soundOffset when the player enters its
 * trigger. It plays only once unless PlayOnce is off or ResetTrigger re-arms it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class GenericSoundTrigger : MonoBehaviour
{
    [SerializeField] AudioClip SoundEffect;

    [SerializeField] bool PlayOnce = true;

    [SerializeField] float volume = 1f;
    [SerializeField] float maxDistance = 500f;

    [SerializeField] Vector3 soundOffset;

    bool hasPlayed;

    public void ResetTrigger()
    {
        hasPlayed = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !hasPlayed)
        {
            // hasPlayed is set only when PlayOnce is on, so otherwise every entry replays the
            // sound.
            if (PlayOnce) hasPlayed = true;

            SoundManager.Instance.PlayAudioOnLocation(SoundEffect, transform.position + soundOffset, volume, maxDistance, 1f, AudioRolloffMode.Logarithmic);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // The sphere's radius is the volume value, so a louder setting draws a larger marker in
        // the editor.
        Gizmos.DrawSphere(transform.position + soundOffset, volume);
    }
}
