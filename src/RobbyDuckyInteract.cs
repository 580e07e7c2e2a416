/*
 * An interactable duck that quacks and gives a short shake on each interaction. The big-room
 * version lowers its pitch with each press and counts presses. When the count is reached, it
 * starts an ending: a shush sound, a shake that keeps growing, nonstop random turning, and no more
 * interaction, and then the duck is destroyed after a delay. A separate method collects another
 * linked object, playing a sound at its position.
 */
using System.Collections;
using UnityEngine;

public class RobbyDuckyInteract : Interactable
{
    [SerializeField]
    private AudioClip quackSound;
    [SerializeField]
    private AudioClip pickupSound;

    [SerializeField]
    private float quackVolume = 1f;
    [SerializeField]
    private float pickupVolume = 1f;
    [SerializeField]
    private float shhhhFloat = 1f;

    [SerializeField]
    private GameObject dobbyRuckyObject;

    [SerializeField]
    private float pitch = 1.2f;
    [SerializeField]
    private float pitchDecayRate = 0.15f;

    [SerializeField]
    private bool isBigRoomRobby;

    [SerializeField]
    private AudioClip shhhhSound;
    /// <summary>
    /// The starting pitch, kept so that each new pitch comes from it and not from the last lowered
    /// value.
    /// </summary>
    private float oldPitch;

    [SerializeField]
    private int timesInteracted;

    [SerializeField]
    private int timesToInteractTilFunyMoment = 23;

    [SerializeField]
    private float timeUntilDie = 18.5f;

    [SerializeField] private float shakeDuration = 20f;
    [SerializeField] private float shakeMagnitude = 0.1f;

    [SerializeField] private float lilShakeDuration = 0.1f;
    [SerializeField] private float lilShakeMagnitude = 0.1f;

    [SerializeField] private float rotationDuration = 20f;

    /// <summary>
    /// Captured in Start. Both shakes jitter around this point and return to it, so any later move
    /// of the duck is undone when a shake ends.
    /// </summary>
    private Vector3 originalPosition;
    private bool endingStarted;

    // Start is called before the first frame update
    void Start()
    {
        originalPosition = transform.position;
        oldPitch = pitch;
    }

    public override void Interact()
    {
        base.Interact();

        if (isBigRoomRobby)
        {
            // The lowering keeps going: on the 23rd press the multiplier is 3.2, giving 1.2 ×
            // 0.85^3.2 ≈ 0.71.
            float pitchMultiplier = 1f + (timesInteracted *0.1f);
            // Pitch drops from the starting value. With 1.2 and 0.15, the first press gives
            // 1.2 × 0.85 = 1.02 and the second gives 1.2 × 0.85^1.1 ≈ 1.00.
            pitch = oldPitch * Mathf.Pow(1f - pitchDecayRate, pitchMultiplier);
            Debug.Log("current pitch : " + pitch.ToString()); 
            // Counted after the pitch is worked out, so the first press uses a multiplier of 1.
            timesInteracted += 1;

            // If this press starts the ending, endingStarted is now true, and the quack below is
            // skipped on this same press.
            CheckTimesInteracted();
        }

        if(!endingStarted)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(quackSound, transform.position, quackVolume, pitch);
            StartCoroutine(ShakeALil());
        }
    }
    private void CheckTimesInteracted()
    {
        if(timesInteracted >= timesToInteractTilFunyMoment && !endingStarted)
        {
            endingStarted = true;
            SoundManager.Instance.PlayAudio(shhhhSound,shhhhFloat);
            StartCoroutine(KillDuckSmoge());
            StartCoroutine(Shake());
            StartCoroutine(RandomRotate());
           // Raises shakeMagnitude by 0.025 every half second until the duck is destroyed. Over
           // the default 18.5 seconds that is about 36 steps, from 0.1 to about 1.0.
           InvokeRepeating("IncreaseShakeAmount", 0.5f, 0.5f);
            CanInteract = false;
        }
    }

    IEnumerator KillDuckSmoge()
    {
        // With the defaults, the destroy at 18.5 seconds comes before the 20-second shake ends, so
        // the shake's final position reset does not run.
        yield return new WaitForSeconds(timeUntilDie);
        Destroy(gameObject);
    }

    private void IncreaseShakeAmount()
    {
        shakeMagnitude += 0.025f;
    }

    IEnumerator Shake() {

        float elapsed = 0f;

        while (elapsed < shakeDuration) {
            // Each axis gets its own random offset in ±shakeMagnitude every frame. The magnitude
            // is read each frame, so the repeating increase takes effect at once.
            float x = originalPosition.x + Random.Range(-1f, 1f) * shakeMagnitude;
            float y = originalPosition.y + Random.Range(-1f, 1f) * shakeMagnitude;
            float z = originalPosition.z + Random.Range(-1f, 1f) * shakeMagnitude;

            transform.position = new Vector3(x, y, z);
            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.position = originalPosition;
    }
    IEnumerator ShakeALil()
    {
        float elapsed = 0f;

        while (elapsed < lilShakeDuration)
        {
            float x = originalPosition.x + Random.Range(-1f, 1f) * lilShakeMagnitude;
            float y = originalPosition.y + Random.Range(-1f, 1f) * lilShakeMagnitude;
            float z = originalPosition.z + Random.Range(-1f, 1f) * lilShakeMagnitude;

            transform.position = new Vector3(x, y, z);
            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.position = originalPosition;
    }

    /// <summary>
    /// Plays the pickup sound where the linked object is, then destroys it. After that the null
    /// check makes further calls do nothing.
    /// </summary>
    public void DobbyRuckyCollected()
    {
        if (dobbyRuckyObject != null)
        {
            SoundManager.Instance.PlayAudioOnLocation(pickupSound, dobbyRuckyObject.transform.position, pickupVolume);
            Destroy(dobbyRuckyObject);
        }
    }

    IEnumerator RandomRotate()
    {
        // Never exits by itself. It stops only when the duck is destroyed.
        while (true) 
        {
            Quaternion startRotation = transform.rotation;

            Quaternion targetRotation = Random.rotation;

            float elapsedTime = 0f;

            while (elapsedTime < rotationDuration)
            {
                // A 20-second turn is longer than the default 18.5-second lifetime, so the first
                // turn never finishes.
                transform.rotation = Quaternion.Lerp(startRotation, targetRotation, elapsedTime / rotationDuration);
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            transform.rotation = targetRotation;

            // Waits one to three seconds before picking the next random rotation.
            yield return new WaitForSeconds(Random.Range(1f, 3f));
        }
    }
}
