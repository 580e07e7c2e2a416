/*
 * On each collision, plays a random clip from the list at the last contact point, with the volume
 * scaled to the impact speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnCollisionSFX : MonoBehaviour
{
    [SerializeField] List<AudioClip> collisionSounds;

    private void OnCollisionEnter(Collision collision)
    {
        float speedMagnitude = collision.relativeVelocity.magnitude;
        // Maps speed 0.03 to 5 onto 0 to 1. For example, speed 2.5 gives about 0.5, which the Lerp
        // below turns into a volume of about 0.4.
        var speedMagnitudeNormalized = Mathf.InverseLerp(0.03f, 5f, speedMagnitude);

        var clip = collisionSounds[Random.Range(0, collisionSounds.Count)];

        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(clip, collision.GetContact(collision.contactCount - 1).point, Mathf.Lerp(0.1f, 0.7f, speedMagnitudeNormalized), 0.9f, 1.1f, 500);
    }
}
