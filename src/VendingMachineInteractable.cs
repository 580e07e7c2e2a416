/*
 * Drives a keypad vending machine. Number buttons build a digit string on a TextMeshPro screen.
 * Confirming starts a timed coroutine that checks the string against two one-shot codes and then
 * against each good's numberCombination. A match with stock shakes the machine, removes and
 * destroys the first visible stock object, and instantiates the goods prefab at the spawn point
 * when the shake ends. One code triggers a pi effect on the normal buttons; the other ramps a
 * light and turns on an infinite mode that ignores stock from then on. Every button in allButtons
 * stays locked through the confirm sequence and is unlocked before the screen resets.
 */
using FMODUnity;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VendingMachineInteractable : MonoBehaviour
{
    [BoxGroup("Misc")]
    [SerializeField] private SpawnableGoods[] spawnableGoods;
    [BoxGroup("Misc")]
    [SerializeField] private Transform goodsSpawnPoint;

    [BoxGroup("Interactable")]
    [SerializeField] private List<GenericInteractable> normalButtons;
    [BoxGroup("Interactable")]
    [SerializeField] private List<GenericInteractable> allButtons;
    [BoxGroup("Interactable")]
    [SerializeField] private float interactCooldown = 0.5f;

    [BoxGroup("Sounds")]
    [SerializeField] private Transform playOnLocationTransform;
    [BoxGroup("Sounds")]
    [SerializeField] private AudioClip buttonPressSound;
    [BoxGroup("Sounds")]
    [SerializeField] private AudioClip confirmPurchaseSound;
    [BoxGroup("Sounds")]
    [SerializeField] private AudioClip latchSound;
    [BoxGroup("Sounds")]
    [SerializeField] private AudioClip machineHumSound;
    [BoxGroup("Sounds")]
    [SerializeField] private AudioClip invalidSound;
    [BoxGroup("Sounds")]
    [SerializeField] private AudioClip buttonTransformSound;


    [BoxGroup("Sounds")]
    [SerializeField] private float buttonPressVolume = 1f;
    [BoxGroup("Sounds")]
    [SerializeField] private float confirmPurschaseVolume = 1f;
    [BoxGroup("Sounds")]
    [SerializeField] private float latchVolume = 1f;
    [BoxGroup("Sounds")]
    [SerializeField] private float machineHumVolume = 0.35f;
    [BoxGroup("Sounds")]
    [SerializeField] private float invalidVolume = 0.7f;
    [BoxGroup("Sounds")]
    [SerializeField] private float buttonTransformVolume = 1f;

    [BoxGroup("Shake Settings")]
    [SerializeField] private float shakeDuration = 0.5f;
    [BoxGroup("Shake Settings")]
    [SerializeField] private float shakeAmount = 0.1f;

    [BoxGroup("Screen Settings")]
    [SerializeField] private TextMeshProUGUI tmpText;
    [BoxGroup("Screen Settings")]
    [SerializeField] private string validString = "VALID";
    [BoxGroup("Screen Settings")]
    [SerializeField] private string invalidString = "INVALID";
    [BoxGroup("Screen Settings")]
    [SerializeField] private string easterEggString = "HELP ME";
    [BoxGroup("Screen Settings")]
    [SerializeField] private string noStockString = "NOSTOCK";

    /// <summary>
    /// Digits typed so far. Matched against the codes on confirm, and cleared by ResetScreen and
    /// ClearScreenString.
    /// </summary>
    [ShowNonSerializedField] private string screenString = "";
    /// <summary>
    /// Result message (valid, no stock or invalid) set during confirm and shown just before the
    /// two-second hold.
    /// </summary>
    [ShowNonSerializedField] private string usedString = "";


    [BoxGroup("Infinity")]
    [SerializeField] private Light infinityLight;
    [BoxGroup("Infinity")]
    [SerializeField] private float infinityVolume = 1f;
    [BoxGroup("Infinity")]
    [SerializeField] private AudioClip soundOfInfinity;
    [BoxGroup("Infinity")]
    [SerializeField] private float lightDuration = 10f;
    [BoxGroup("Infinity")]
    [SerializeField] private float targetIntensity = 300f;
    [BoxGroup("Infinity")]
    [SerializeField] private string theAnswerToEverything = "42";

    [BoxGroup("Pi")]
    [SerializeField] private float piThemeVolume = 1f;
    [BoxGroup("Pi")]
    [SerializeField] private AudioClip piThemeSound;
    [BoxGroup("Pi")]
    [SerializeField] private GameObject piObject;
    [BoxGroup("Pi")]
    [SerializeField] private string piString = "3141592653";


    /// <summary>
    /// Once the answer code sets this, it stays set. Later purchases then skip the stock check and
    /// stock removal, and the code cannot run again.
    /// </summary>
    [ShowNonSerializedField] private bool infiniteMode = false;
    /// <summary>
    /// Set once and never cleared, so the pi code works only the first time.
    /// </summary>
    [ShowNonSerializedField] private bool piMode = false;


    public void PressNumberButton(int numberPressed)
    {
        PlayButtonSound();
        // The length is checked before appending, so the string can reach 11 digits. At length 10
        // one more digit is accepted; at 11 a press only plays the invalid sound.
        if (screenString.Length <= 10)
        {
            screenString += numberPressed.ToString();
            tmpText.text = screenString;
            
        }
        else if (invalidSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(invalidSound, playOnLocationTransform.position, invalidVolume, GetRandomPitch());
        }
    }

    private float GetRandomPitch()
    {
         return Random.Range(0.9f, 1.1f);
    }

    private void PlayButtonSound()
    {
        if (buttonPressSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(buttonPressSound, playOnLocationTransform.position, buttonPressVolume, GetRandomPitch());
        }
    }

    public void ConfirmPurchaseAndDropGoods()
    {
        // Entry point for the confirm button. The work runs as a coroutine because each step waits
        // on timed delays.
        StartCoroutine(ConfirmPurchaseAndDropGoodsEnum());
    }



    private IEnumerator ConfirmPurchaseAndDropGoodsEnum()
    {
        PlayButtonSound();
        bool foundItem = false;
        usedString = "";

        // Locking the buttons before the first wait stops further presses, or a second confirm,
        // from changing screenString mid-sequence.
        foreach (GenericInteractable button in allButtons)
        {
            button.CanInteract = false;
        }

        yield return new WaitForSeconds(1f);
        // Only the display is cleared here; screenString is kept for matching below.
        tmpText.text = "";

            // if string is a trigger for pi mode
        if (screenString == piString && !piMode)
        {
            // Timeline: 0.5 s, then cyan pi text and theme; 3 s, then the transform sound and the
            // pi effect on the buttons; 5 s, then a shake that spawns piObject; 1 s, then reset.
            // The buttons unlock and the coroutine ends without reaching the shared ending.
            piMode = true;
            foundItem = true;

            yield return new WaitForSeconds(0.5f);
            tmpText.color = Color.cyan;
            tmpText.text = "3.141592653";

            if (piThemeSound != null)
            {
                SoundManager.Instance.PlayAudio(piThemeSound, piThemeVolume);
            }

            yield return new WaitForSeconds(3f);
          
            if (buttonTransformSound != null)
            {
                SoundManager.Instance.PlayAudioOnLocation(buttonTransformSound, playOnLocationTransform.position, buttonTransformVolume);
            }

            PiEasterEggTrigger();

            yield return new WaitForSeconds(5f);
            StartCoroutine(ShakeVendingMachine(piObject));

            yield return new WaitForSeconds(1f);
            ResetScreen();

            foreach (GenericInteractable button in allButtons)
            {
                button.CanInteract = true;
            }
            yield break;
        }



        if (screenString == theAnswerToEverything && !infiniteMode)
        {
            // The light ramps from its current intensity to targetIntensity over lightDuration,
            // then fades to zero over a third of that time. With the defaults it rises to 300 over
            // 10 s, then falls over about 3.3 s.
            foundItem = true;
            
            float elapsedTime = 0f;
            float initialIntensity = infinityLight.intensity;

            yield return new WaitForSeconds(0.5f);
            infiniteMode = true;


            if (soundOfInfinity != null)
            {
                SoundManager.Instance.PlayAudio(soundOfInfinity, infinityVolume);
            }

            tmpText.color = Color.cyan;
            tmpText.text = "∞ ∞ ∞ ∞ ∞ ∞";

            while (elapsedTime < lightDuration)
            {
                // elapsedTime / lightDuration climbs from 0 toward 1. The loop exits as soon as
                // elapsedTime reaches lightDuration, so the last value set is just short of the
                // target.
                infinityLight.intensity = Mathf.Lerp(initialIntensity, targetIntensity, elapsedTime / lightDuration);
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            // The fade-out reuses the same variables, so the targetIntensity and lightDuration
            // fields keep their fade values afterwards.
            initialIntensity = infinityLight.intensity;
            targetIntensity = 0;
            elapsedTime = 0f;
            lightDuration /= 3;

            while (elapsedTime < lightDuration)
            {
                infinityLight.intensity = Mathf.Lerp(initialIntensity, targetIntensity, elapsedTime / lightDuration);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            ResetScreen();

            foreach (GenericInteractable button in allButtons)
            {
                button.CanInteract = true;
            }
            yield break;
        }


        // if can spawn item
        if(screenString.Length <= 11 && screenString.Length > 0)
        {
            for (int i = 0; i < spawnableGoods.Length; i++)
            {
                if (spawnableGoods[i].numberCombination == screenString)
                {
                    foundItem = true;

                    // In infinite mode goods dispense even when visableStock is empty.
                    if (spawnableGoods[i].visableStock.Count > 0 || infiniteMode)
                    {
                        yield return new WaitForSeconds(0.5f);

                        if (confirmPurchaseSound != null)
                        {
                            SoundManager.Instance.PlayPitchedAudioOnLocation(confirmPurchaseSound, playOnLocationTransform.position, confirmPurschaseVolume, GetRandomPitch());
                        }

                        usedString = validString;
                        tmpText.text = usedString;

                        yield return new WaitForSeconds(1f);

                        GameObject objectToDestroy = null;
                        // The display object is taken from the front of visableStock before the
                        // shake and destroyed near its end.
                        if (!infiniteMode) // and stock is not a thing in infinite mode
                        {
                            objectToDestroy = spawnableGoods[i].visableStock[0].gameObject;
                            spawnableGoods[i].visableStock.RemoveAt(0);
                        }
                        
                        StartCoroutine(ShakeVendingMachine(spawnableGoods[i].goodsPrefab));

                        // ShakeVendingMachine runs in parallel and spawns the goods when the shake
                        // ends. Waiting shakeDuration minus 0.1 s makes the destroy land about a
                        // tenth of a second earlier, at about 0.4 s with a 0.5 s shake.
                        yield return new WaitForSeconds(shakeDuration - 0.1f);
                        
                        if (!infiniteMode) // and stock is not a thing in infinite mode
                        {
                            Destroy(objectToDestroy);
                        }
                        objectToDestroy = null;
                    }
                    else if (spawnableGoods[i].visableStock.Count <= 0)
                    {
                        yield return new WaitForSeconds(0.5f);
                        tmpText.color = Color.red;
                        usedString = noStockString;
                        if (invalidSound != null)
                        {
                            SoundManager.Instance.PlayAudioPitched(invalidSound, invalidVolume, GetRandomPitch());
                        }
                    }
                }
            }
        }
        // Reached when no special code and no numberCombination matched.
        if (!foundItem)
        {
            Debug.Log("valid number but vending machine dont sell this");
            yield return new WaitForSeconds(0.5f);
            // StartCoroutine runs ShowInvalidOnScreen up to its first yield straight away. The red
            // color and usedString are therefore set before the screen is updated below.
            StartCoroutine(ShowInvalidOnScreen());
        }
        if (screenString.Length > 11 || screenString.Length < 0)
        {
            Debug.Log("invalid number");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(ShowInvalidOnScreen());
        }


        // reset screen
        tmpText.text = usedString;
        // Holds the result message for two seconds, then unlocks the buttons and resets.
        yield return new WaitForSeconds(2f);

        foreach (GenericInteractable button in allButtons)
        {
            button.CanInteract = true;
        }
        ResetScreen();
    }

    /// <summary>
    /// Restores the default green color that the pi, infinity, no-stock and invalid paths change,
    /// and empties the typed digits.
    /// </summary>
    private void ResetScreen()
    {
        tmpText.color = Color.green;
        screenString = "";
        tmpText.text = screenString;
    }

    private IEnumerator ShowInvalidOnScreen()
    {
        tmpText.color = Color.red;
        usedString = invalidString;

        if (invalidSound != null)
        {
            SoundManager.Instance.PlayAudioPitched(invalidSound, invalidVolume, GetRandomPitch());
        }
        yield return null;
    }


    /// <summary>
    /// Unlike ResetScreen, this leaves the text color as it is.
    /// </summary>
    public void ClearScreenString()
    {
        PlayButtonSound();
        screenString = "";
        tmpText.text = screenString;
    }

    private void SpawnGoods(GameObject goodsToSpawn)
    {
        if (latchSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(latchSound, playOnLocationTransform.position, latchVolume, GetRandomPitch());
        }

        // Uses the prefab's own rotation, not the spawn point's.
        Instantiate(goodsToSpawn, goodsSpawnPoint.position, goodsToSpawn.transform.rotation);
    }

    public void RemoveLastNumber()
    {
        PlayButtonSound();

        // The guard keeps Substring from being called with a negative length on an empty string.
        if (screenString.Length > 0)
        {
            screenString = screenString.Substring(0, screenString.Length - 1);
            tmpText.text = screenString;
        }
    }




    private IEnumerator ShakeVendingMachine(GameObject objectToSpawnAfterShake)
    {
        // Each frame's offset is computed from originalPosition, so the jitter never accumulates.
        // Scaling by Time.deltaTime keeps it tiny: at 60 fps and shakeAmount 0.1, each axis moves
        // at most about 0.0017 units.
        Vector3 originalPosition = transform.position;
        float elapsed = 0f;
        
        if(machineHumSound != null)
        {
            // The hum loops for shakeDuration, the same length as the shake.
            SoundManager.Instance.PlayLoopingAudioOnLocation(machineHumSound, shakeDuration, playOnLocationTransform.position, machineHumVolume);
        }

        while (elapsed < shakeDuration)
        {
            float x = originalPosition.x + Random.Range(-shakeAmount, shakeAmount) * Time.deltaTime;
            float y = originalPosition.y + Random.Range(-shakeAmount, shakeAmount) * Time.deltaTime;

            transform.position = new Vector3(x, y, originalPosition.z);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // The goods spawn first, and the machine is put back at its original position afterwards.
        SpawnGoods(objectToSpawnAfterShake);
        transform.position = originalPosition;
    }

    private void PiEasterEggTrigger()
    {
        foreach (GenericInteractable button in normalButtons)
        {
            // Fetched from each normal button when the pi code fires.
            button.GetComponent<PiEasterEgg>().PiEffect();
        }
    }
}
