/*
 * Fades the game into a slowed, desaturated state and back out. TriggerTimeStop fetches the
 * volume's ColorAdjustments and, unless an effect is already running, starts TimeStopCoroutine.
 * That coroutine eases Time.timeScale, saturation, player mouse sensitivity and the pitch of every
 * AudioSource found in the scene toward targetTimescale, holds them for duration real seconds,
 * then eases them back. A Cave reverb zone is attached to the player camera for the whole span and
 * removed by a realtime timer. isTimeStopped is the guard shared by the trigger, the coroutine and
 * OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using static Interactable;

public class EffectTimeStop : MonoBehaviour
{
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private bool spawnRespawnZone = false;
    [SerializeField] private bool endGameAtTimestop = false;
    public float lerpDuration = 10f;
    public float targetTimescale;
    public float duration = 10f;

    public Volume volume;
    private ColorAdjustments colorAdjustments;
    private bool isTimeStopped = false;
    private float previousTimescale;
    private GameObject activeReverbZone;
    List<AudioSource> slowedSources;
    List<float> audioSourceDefaultPitch;

    public void ExternalTimeStopTrigger()
    {
        // Uses the inspector values, so a UnityEvent can start the effect without passing
        // arguments.
        TriggerTimeStop(lerpDuration, targetTimescale, duration);

    }

    public void TriggerTimeStop(float lerpDuration,float targetTimescale, float duration)
    {
        Debug.Log("Time stop triggered");
        // TryGet fills colorAdjustments, which the coroutine and OnDisable use; it runs on every
        // call, even when an effect is already running.
        if (volume.profile.TryGet(out colorAdjustments))
        {
            Debug.Log("Color Adjustments found in the Volume.");
        }
        // Only one effect runs at a time; triggers while isTimeStopped is true are ignored until
        // the coroutine clears it.
        if (!isTimeStopped)
        {
            isTimeStopped = true;
            StartCoroutine(TimeStopCoroutine(lerpDuration, targetTimescale, duration));
        }
    }

    private IEnumerator TimeStopCoroutine(float lerpDuration, float targetTimescale, float duration)
    {
        audioSourceDefaultPitch = new List<float>();
        List<AudioSource> audioSourcesList = new List<AudioSource>();
        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
        // The zone lives for both eases plus the hold, all in real seconds; with lerpDuration 10
        // and duration 10 it is removed after 30 s.
        SpawnReverbZone(PlayerData.instace.playerCameraTransform, 2 * lerpDuration + duration);
        foreach (AudioSource source in audioSources)
        {
            // audioSourceDefaultPitch is parallel to audioSources by index, so entry i is the
            // pitch to restore for source i.
            audioSourceDefaultPitch.Add(source.pitch);
           
        }

        float lerpTimer = 0;
        // Read once; both eases scale from this saved value, e.g. a sensitivity of 2 with
        // targetTimescale 0.1 is lowered to 0.2.
        float mouseSense = OptionsData.LoadData().mouseSens;

        while (lerpTimer < lerpDuration)
        {
            float t = lerpTimer / lerpDuration;
            // Time scale and mouse sensitivity sample the curve at 1.2 × t, running ahead of
            // saturation and pitch: at t = 0.5 they read the curve at 0.6.
            Time.timeScale = Mathf.Lerp(1f, targetTimescale, curve.Evaluate(t * 1.2f));

            colorAdjustments.saturation.value = Mathf.Lerp(0f, -100f, curve.Evaluate(t));
            PlayerData.instace.playerController.ForceMouseSensitivity(Mathf.Lerp(mouseSense, targetTimescale * mouseSense, curve.Evaluate(t*1.2f)));
            for (int i = 0; i < audioSources.Length; i++)
            {
                AudioSource audioSource = audioSources[i];
                // Sources destroyed since the scan compare equal to null and are skipped.
                if (audioSource != null)
                {
                    audioSource.pitch = Mathf.Lerp(audioSourceDefaultPitch[i], targetTimescale, curve.Evaluate(t));
                }
            }
            
            // Unscaled time keeps the ease at real-time speed; scaled delta time would shrink with
            // the lowered time scale and, near zero, stall the loop.
            lerpTimer += Time.unscaledDeltaTime;
            yield return null;
        }

        lerpTimer = 0;

        for (int i = 0; i < audioSources.Length; i++)
        {
            if (audioSources[i] != null)
            {
                // Snaps surviving sources to the end value, since the loop exits on the last frame
                // before t reaches 1.
                audioSources[i].pitch = targetTimescale;
            }
        }



        Time.timeScale = targetTimescale;

        // Realtime wait, so the hold lasts duration real seconds regardless of the slowed time
        // scale.
        yield return new WaitForSecondsRealtime(duration);

        // With endGameAtTimestop the coroutine ends here: time scale, saturation and pitch stay at
        // their stopped values and isTimeStopped remains true, so later triggers are ignored.
        if(endGameAtTimestop)
        {
            yield break;

        }


        while (lerpTimer < lerpDuration)
        {


            float t = lerpTimer / lerpDuration;
            Time.timeScale = Mathf.Lerp(targetTimescale, 1f, curve.Evaluate(t));
            colorAdjustments.saturation.value = Mathf.Lerp(-100f, 0f, curve.Evaluate(t));
            PlayerData.instace.playerController.ForceMouseSensitivity(Mathf.Lerp(targetTimescale* mouseSense, mouseSense, curve.Evaluate(t)));
            for (int i = 0; i < audioSources.Length; i++)
            {
                AudioSource audioSource = audioSources[i];
                if (audioSource != null)
                {
                    // Pitch samples the curve at t + 0.3, so at t = 0 it already reads the curve
                    // at 0.3 and recovers ahead of time scale and saturation.
                    audioSource.pitch = Mathf.Lerp(targetTimescale, audioSourceDefaultPitch[i], curve.Evaluate(t + 0.3f));
                }
            }



            lerpTimer += Time.unscaledDeltaTime;
            yield return null;
        }

        // Final values are set outright because the ease loop stops before reaching t = 1;
        // UpdateMouseSensitivity hands sensitivity back from the forced value.
        Time.timeScale = 1f;
        PlayerData.instace.playerController.UpdateMouseSensitivity();

        colorAdjustments.saturation.value = 0f;


        for (int i = 0; i < audioSources.Length; i++)
        {
            if (audioSources[i] != null)
            {
                audioSources[i].pitch = audioSourceDefaultPitch[i];
            }
        }


        // Cleared last, so a new effect can only start once everything above has been restored.
        isTimeStopped = false;

    }
    public AudioReverbZone SpawnReverbZone(Transform reverbParent, float duration)
    {

        GameObject reverbZoneObj = new GameObject("ReverbZone");
        // Parented to the given transform so the zone moves with it; the coroutine passes the
        // player camera.
        reverbZoneObj.transform.position = reverbParent.position;
        reverbZoneObj.transform.parent = reverbParent;
        AudioReverbZone reverbZone = reverbZoneObj.AddComponent<AudioReverbZone>();
        reverbZone.reverbPreset = AudioReverbPreset.Cave;


        // Kept so OnDisable can remove the zone before its timer runs out.
        activeReverbZone = reverbZoneObj;
        StartCoroutine(DeleteAfterTime(reverbZoneObj, duration));
        return reverbZone;
    }

    /// <summary>
    /// The realtime wait keeps the lifetime from being stretched by the lowered time scale.
    /// </summary>
    private IEnumerator DeleteAfterTime(GameObject obj, float delay)
    {
        yield return new WaitForSecondsRealtime(delay); // Wait for the specified time before deleting
        Destroy(obj); // Delete the game object
    }

    /// <summary>
    /// Disabled mid-effect: timescale, mouse sensitivity and saturation are restored and the reverb zone is removed here.
    /// </summary>
    private void OnDisable()
    {
        if (activeReverbZone != null)
        {
            Destroy(activeReverbZone);
        }
        if (isTimeStopped)
        {

            Debug.Log("Disabling time stop");
            isTimeStopped = false;
            Time.timeScale = 1f;
            PlayerData.instace.playerController.UpdateMouseSensitivity();

            if (colorAdjustments != null)
            {
                colorAdjustments.saturation.value = 0f;
            }
        }
    }
}
