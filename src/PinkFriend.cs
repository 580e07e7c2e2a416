/*
 * Makes an object breathe by scaling it between an in scale and an out scale in an endless
 * coroutine cycle, with an optional pitched sound on each breath. Each cycle flips the direction,
 * waits, sets the target scale, lerps the local scale toward it over duration seconds, snaps to
 * it, and then starts the next cycle. Interacting does only what the base class does.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;

public class PinkFriend : Interactable
{   
    [SerializeField] AudioClip purrSound;
    [SerializeField] AudioClip breatheInSound;
    [SerializeField] AudioClip breatheOutSound;
    [SerializeField] Vector3 targetScale;

    [SerializeField] private bool shouldBreatheAnimation = true;
    [SerializeField] private bool shouldBreatheSound = true;

    /// <summary>
    /// Flipped before the first breath, so the default of true makes the first breath an out
    /// breath.
    /// </summary>
    [SerializeField] private bool breateIn = true;

    [SerializeField] private float duration = 1.0f; //The time it takes to finish the scalation
    [SerializeField] private float breateInScale = 1.1f;
    [SerializeField] private float breateOutScale = 1f;
    [SerializeField] private float waitBetweenBreathsTime = 1f;

 


    public override void Interact()
    {
        base.Interact();
    }

    private void Start()
    {
        if (shouldBreatheAnimation)
        {
            StartCoroutine(BreateInAndOut());
        }
    }

    private void Update()
    {

    }

    IEnumerator BreateInAndOut()
    {
        breateIn = !breateIn;

        yield return new WaitForSeconds(waitBetweenBreathsTime);

        if(breateIn)
        {
            targetScale = new Vector3(breateInScale, breateInScale, breateInScale);

            if (shouldBreatheSound)
                SoundManager.Instance.PlayRandomPitchedAudioOnLocation(breatheInSound, this.transform.position, 1, 0.9f, 1.1f, 500);
        }
        if (!breateIn)
        {
            targetScale = new Vector3(breateOutScale, breateOutScale, breateOutScale);

            if (shouldBreatheSound)
                SoundManager.Instance.PlayRandomPitchedAudioOnLocation(breatheOutSound, this.transform.position, 1, 0.9f, 1.1f, 500);
        }

        // Lerps from the scale at this moment, so a scale changed elsewhere becomes the starting
        // point.
        Vector3 originalScale = transform.localScale;
        float currentTime = 0.0f;

        while (currentTime <= duration)
        {
            float t = currentTime / duration;
            transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
            currentTime += Time.deltaTime;
            yield return null;
        }

        // Makes up for the last frame of the loop stopping short of t = 1.
        transform.localScale = targetScale;
        // Each cycle starts a fresh coroutine, so breathing goes on until the object is disabled
        // or destroyed.
        StartCoroutine(BreateInAndOut());
    }
}
