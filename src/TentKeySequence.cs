/*
 * Animates a key: while sleeping it bobs on a sine wave around its start position and its halo
 * pulses around its initial scale. WakeUpKey stops the coroutine and starts it again in awake
 * mode, where bobbing stops and the halo pulses faster around a larger base scale. In parallel, a
 * one-second ScaleUp lerps the halo toward that base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TentKeySequence : MonoBehaviour
{
    [Header("Sleeping")]
    [SerializeField] private float bobbingSpeed = 0.5f;
    [SerializeField] private float bobbingHeight = 0.25f;
    [SerializeField] private float haloSleepingScalingSpeed = 1.25f;
    [SerializeField] private float haloSleepingScalingAmplitude = 1f;
    [SerializeField] private float haloAwakeScalingSpeed = 3.75f;
    [SerializeField] private float haloAwakeScalingAmpliture = 3f;
    [SerializeField] private float haloAwakeBaseScale = 6f;
    [SerializeField] private bool isSleeping = true;

    [Header("Sound")]
    private AudioSource audioSource;
    [SerializeField] AudioClip wakeUpScreamSound;
    [SerializeField] AudioClip unlockSound;
    [SerializeField] AudioClip loockSound;
    [SerializeField] AudioClip slamDoorSound;
    [SerializeField] GameObject haloGlowOjbect;

    private GenericRotate genericRotate;

    private Vector3 startPosition;
    private Vector3 initialScalingSize;

    private Coroutine hoverRoutine;

    void Start()
    {
        genericRotate = GetComponent<GenericRotate>();
        audioSource = GetComponent<AudioSource>();
        // Bobbing always offsets from this position, so the bob center is wherever the object sits
        // at Start.
        startPosition = transform.position;
        initialScalingSize = haloGlowOjbect.transform.localScale;

        // Kept so WokeUpEnum can stop this run before starting the awake one.
        hoverRoutine = StartCoroutine(HowerAndScale());
    }

    

    private IEnumerator HowerAndScale()
    {
        float elapsedTimeBobbing = 0f;
        float elapsedTimeScaling = 0f;

        // The flag is checked each frame; if it turns false without a restart, this same run falls
        // into the awake loop with its scaling time carried over.
        while(isSleeping)
        {
            elapsedTimeBobbing += Time.deltaTime * bobbingSpeed;
            elapsedTimeScaling += Time.deltaTime * haloSleepingScalingSpeed;

            // With height 0.25 the key moves from 0.25 below its start to 0.25 above; speed 0.5
            // gives one full bob every 2π / 0.5, about 12.6 seconds.
            float currentY = startPosition.y + Mathf.Sin(elapsedTimeBobbing) * bobbingHeight;
            transform.position = new Vector3(startPosition.x, currentY, startPosition.z);

            // With amplitude 1, between -1 and 1 is added to every axis of the halo's initial
            // scale.
            float scaleAmount = Mathf.Sin(elapsedTimeScaling) * haloSleepingScalingAmplitude;
            haloGlowOjbect.transform.localScale = initialScalingSize + new Vector3(scaleAmount, scaleAmount, scaleAmount);

            yield return null;
        }

        // Nothing in this class sets isSleeping back to true, so the awake loop runs until the
        // coroutine is stopped.
        while (!isSleeping)
        {
            elapsedTimeScaling += Time.deltaTime * haloAwakeScalingSpeed;
            // Speed 3.75 gives a pulse period of about 1.68 s, and with the defaults the scale
            // swings between 3 and 9.
            float scaleAmount = Mathf.Sin(elapsedTimeScaling) * haloAwakeScalingAmpliture;
            haloGlowOjbect.transform.localScale = new Vector3(haloAwakeBaseScale, haloAwakeBaseScale, haloAwakeBaseScale) + new Vector3(scaleAmount, scaleAmount, scaleAmount);
            yield return null;
        }
    }

    public void WakeUpKey()
    {
        StartCoroutine(WokeUpEnum());
    }

    private IEnumerator WokeUpEnum()
    {
        // Null only if WakeUpKey runs before Start has started the hover routine.
        if (hoverRoutine != null)
            StopCoroutine(hoverRoutine);
        Debug.Log("woke up");
        // Set before the restart so that the new run skips the sleeping loop.
        isSleeping = false;
        hoverRoutine = StartCoroutine(HowerAndScale());
        StartCoroutine(ScaleUp(1f));

        yield return null;
    }

    private IEnumerator ScaleUp(float duration)
    {
        float elapsedTime = 0f;

        // Starts from the halo's current pulsing scale, so the growth continues smoothly from
        // wherever the pulse was.
        Vector3 startingScale = haloGlowOjbect.transform.localScale;
        Vector3 targetScale = new Vector3(haloAwakeBaseScale, haloAwakeBaseScale, haloAwakeBaseScale);

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // The clamp keeps the last frame from overshooting the target.
            float t = Mathf.Clamp01(elapsedTime / duration);
            haloGlowOjbect.transform.localScale = Vector3.Lerp(startingScale, targetScale, t);
            yield return null;
        }

        haloGlowOjbect.transform.localScale = targetScale;
    }

    private void OnDisable()
    {
        // The hover loop is started only in Start and WakeUpKey, so re-enabling the object does
        // not resume it.
        StopAllCoroutines();
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
