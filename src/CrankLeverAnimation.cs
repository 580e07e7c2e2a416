/*
 * Rotates a lever 120 degrees over 0.45 seconds and plays a crank sound with a random pitch. While
 * the lever turns, its GenericInteractable is switched off so it cannot be cranked again
 * mid-swing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrankLeverAnimation : MonoBehaviour
{
    [SerializeField] private AudioClip woodCrankSound;
    [SerializeField] private GameObject lever;

    public void CrankLever()
    {
        StartCoroutine(CrankLeverAnimationEnum());
    }

    private IEnumerator CrankLeverAnimationEnum()
    {
        // Pitch for the crank sound
        float randomPitch = UnityEngine.Random.Range(0.8f, 1.1f);

        //Play sfx
        SoundManager.Instance.PlayPitchedAudioOnLocation(woodCrankSound, lever.transform.position, 1f, randomPitch, 500f, 1f);

        float elapsed = 0f;
        float duration = 0.45f;

        Quaternion startRotation = lever.transform.rotation;
        // Multiplying on the right applies the -120 degree x turn in the lever's local frame, so
        // each crank adds to wherever the previous one ended.
        Quaternion endRotation = startRotation * Quaternion.Euler(-120, 0, 0);

        lever.GetComponent<GenericInteractable>().CanInteract = false;

        while (elapsed < duration)
        {
            lever.transform.rotation = Quaternion.Lerp(startRotation, endRotation, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // The loop usually stops with elapsed/duration just short of 1, so the lever is snapped to
        // the exact end rotation before it is made interactable again.
        lever.transform.rotation = endRotation;
        lever.GetComponent<GenericInteractable>().CanInteract = true;

        yield return null;
    }

}
