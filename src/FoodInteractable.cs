/*
 * Consumes a food item on interaction. Interact turns off further interaction, fires
 * additionalOnInteract at once, and starts a coroutine for the sequence. The coroutine plays an
 * optional initial sound, waits, runs one of two unwrap paths, plays a munch sound, and may
 * destroy the item and the listed extra objects. Every sound goes through SoundManager.Instance,
 * and pitched sounds vary by up to ten percent.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

#region FoodInteractable Inherits From Interactable
public class FoodInteractable : Interactable
{
    [SerializeField] private bool destroyOnInteract;
    [SerializeField] private float initialDelay; //should include wrapping sounds animation and wait time till destory
    [SerializeField] AudioClip initialSound;
    [SerializeField] AudioClip destroySound;
    
    [Header("Sound Settings")]
    [SerializeField] bool useCrunchySounds = true;
    [SerializeField, ShowIf(EConditionOperator.Or, "useCrunchySounds", "useSoftSounds")] float volume = 1;
    [SerializeField, ShowIf(EConditionOperator.Or, "useCrunchySounds", "useSoftSounds")] float minDistance = 1;
    [SerializeField, ShowIf(EConditionOperator.Or, "useCrunchySounds", "useSoftSounds")] float maxDistance = 50;


    [SerializeField, BoxGroup("Wrapping Settings")] bool useUnwrapShake;
    [SerializeField, BoxGroup("Wrapping Settings"), ShowIf("useUnwrapShake")] bool shakeWhileUnwrapping = true;
    [SerializeField, BoxGroup("Wrapping Settings"), ShowIf("useUnwrapShake")] float animationDuration = 0.25f; // should match time between animation and destroy
    [SerializeField, BoxGroup("Wrapping Settings"), ShowIf("useUnwrapShake")] float unwrapShakeMagnitude = 2f;
    [SerializeField, BoxGroup("Wrapping Settings"), ShowIf("useUnwrapShake")] List<AudioClip> wrapperSounds;
    [SerializeField, BoxGroup("Wrapping Settings"), ShowIf("useUnwrapShake")] bool useWrappingSound;
    [SerializeField, BoxGroup("Wrapping Settings"), ShowIf("useUnwrapShake")] float timeBetweenAnimationAndDestroy;



    [SerializeField] bool useSoftSounds;
    [SerializeField, ShowIf("useCrunchySounds")] private List<AudioClip> crunchyMunchSounds;
    [SerializeField, ShowIf("useSoftSounds")] private List<AudioClip> softMunchSounds;

    [SerializeField] List<GameObject> objectsToDestroyAfter;
    public UnityEngine.Events.UnityEvent additionalOnInteract;

    public override void Interact()
    {
        base.Interact();
        StartCoroutine(InteractOrder());

        // This event fires in the same frame as the interaction, before any wait in the coroutine
        // ends.
        additionalOnInteract.Invoke();
        CanInteract = false;
    }
    private IEnumerator InteractOrder()
    {
        if (initialSound != null)
        {
            SoundManager.Instance.PlayAudio(initialSound, 1); //eating sound doubles as wrapper sound
        }
        yield return new WaitForSeconds(initialDelay);

        // Only one of the two unwrap paths runs, depending on shakeWhileUnwrapping. This path
        // plays the wrapper sound and waits only timeBetweenAnimationAndDestroy, with no shake.
        if (useUnwrapShake && !shakeWhileUnwrapping)
        {
            if (useWrappingSound)
            {
                SoundManager.Instance.PlayPitchedAudioOnLocation(wrapperSounds[Random.Range(0, wrapperSounds.Count)], transform.position, 1, GetRandomPitch(), 50, 1);
            }
            yield return new WaitForSeconds(timeBetweenAnimationAndDestroy);//should match wrapping animation duration
        }

        if (useUnwrapShake && shakeWhileUnwrapping)
        {
            StartCoroutine(ShakeFood());

            if (useWrappingSound && wrapperSounds.Count != 0)
            {
                SoundManager.Instance.PlayPitchedAudioOnLocation(wrapperSounds[Random.Range(0, wrapperSounds.Count)], transform.position, 1, GetRandomPitch(), 50, 1);
            }

            // The shake runs alongside for animationDuration, so the total pause is
            // animationDuration plus timeBetweenAnimationAndDestroy, e.g. 0.25 + 0.5 = 0.75 s.
            yield return new WaitForSeconds(animationDuration);
            yield return new WaitForSeconds(timeBetweenAnimationAndDestroy);//should match wrapping animation duration
        }

        // A munch sound plays only when exactly one of the two sound modes is on; with both or
        // neither on, none plays.
        if (useCrunchySounds && !useSoftSounds && crunchyMunchSounds.Count != 0)
        {
            SoundManager.Instance.PlayAudioPitched(crunchyMunchSounds[Random.Range(0, crunchyMunchSounds.Count)], 1, GetRandomPitch());
        }
        if(useSoftSounds && !useCrunchySounds && softMunchSounds.Count != 0)
        {
            SoundManager.Instance.PlayAudioPitched(softMunchSounds[Random.Range(0, softMunchSounds.Count)], 1, GetRandomPitch());
        }

        
        if (destroyOnInteract)
        {
            if (destroySound != null)
            {
                SoundManager.Instance.PlayAudioOnLocation(destroySound, transform.position, 1, 50, 1);
            }
            // Destroy takes effect after this frame, so the loop below still runs and removes the
            // extra objects as well.
            Destroy(gameObject);

            foreach (var item in objectsToDestroyAfter)
            {
                Destroy(item);
            }
        }

        yield return null;
    }

    private float GetRandomPitch()
    {
        return Random.Range(0.9f, 1.1f);
    }


    IEnumerator ShakeFood()
    {
        Vector3 originalPosition = transform.position;
        float elapsed = 0.0f;

        while (elapsed < animationDuration)
        {
            // Each frame picks a new offset from the original position instead of adding to the
            // last one, so the item never drifts. A magnitude of 2 at 60 fps gives offsets up to
            // about 0.033 units.
            float x = originalPosition.x + Random.Range(-unwrapShakeMagnitude, unwrapShakeMagnitude) * Time.deltaTime;
            float y = originalPosition.y + Random.Range(-unwrapShakeMagnitude, unwrapShakeMagnitude) * Time.deltaTime;
            transform.position = new Vector3(x, y, originalPosition.z);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Putting back the saved position undoes the last random offset once the shake ends.
        transform.position = originalPosition;
    }

}
#endregion
