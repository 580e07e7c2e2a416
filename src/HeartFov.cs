/*
 * While IsAligning from the TargetFocus base reports true, this ramps the player camera's field of
 * view down, scales up a glow object, plays a looping heartbeat that rises in pitch and lowers a
 * low-pass cutoff on an audio mixer. All of these are driven by rampUpTimer divided by
 * maxRampUpTime. A sine of breathingTimer adds a pulse to the field of view, the glow and the
 * vignette. When aligning stops, each effect eases back toward the values captured in Start, and a
 * full ramp can start a coroutine that respawns the player after deathtimer seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class HeartFov : TargetFocus
{
    [Header("Camera Settings")]
    public Camera playerCamera;

    /// <summary>
    /// rampUpTimer counts real seconds of continuous aligning up to maxRampUpTime, so with these
    /// defaults the full 20-degree reduction is reached after 20 seconds.
    /// </summary>
    [SerializeField] private float maxRampUpTime = 20f;
    [SerializeField] private float fieldOfViewReduction = 20f;
    [SerializeField] private float fovRestoreSpeed = 4f;

    [Header("Glow Effect Settings")]
    [SerializeField] private Transform glowObject;
    [SerializeField] private float glowScaleSpeed = 2f;
    [SerializeField] private float glowRestoreSpeed = 0.1f;

    [Header("Breathing Effect")]
    [SerializeField] private float breathingAmplitude = 1f;
    [SerializeField] private float breathingSpeed = 2f;

    [Header("Heartbeat Sound")]
    [SerializeField] protected AudioSource heartbeatSource;
    [SerializeField] private AudioClip heartbeatClip;
    [SerializeField] private float heartbeatVolume = 1f;
    [SerializeField] private float heartbeatMinPitch = 0.9f;
    [SerializeField] private float heartbeatMaxPitch = 1.3f;

    [Header("Audio Mixer Effects")]
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private string lowPassParameter = "globalEffectsLowPass";
    [SerializeField] private float lowPassCutoffNormal = 22000f;
    [SerializeField] private float lowPassCutoffMin = 500f;
    [SerializeField] private float lowPassRestoreSpeed = 1f;
    /// <summary>
    /// These multiply Time.deltaTime in LowPassFilter's Lerp calls, so audioRamp chases the ramp
    /// four times faster than it fades back to zero after looking away.
    /// </summary>
    private float audioRampIncreaseSpeed = 2f;
    private float lowPassFadeOutSpeed = 0.5f;

    [Space]
    [SerializeField, Range(0.001f, 0.999f)] private float leastMouseSensitivityValue = 0.06f;
    [SerializeField] private bool shouldDie = false;


    [Header("DEATH")]
    [SerializeField] private float deathtimer = 3f;


    [Header("Internal State")]
    private float rampUpTimer = 0f;

    protected float breathingTimer = 0f;

    private float originalFoV;
    private bool isLooking = false;
    private Coroutine dieRoutine;
    
    private bool isPlayingHeartbeat = false;
    private float audioRamp;

    private Vector3 originalGlowScale;
    private Vector3 maxGlowScale;
    [HideInInspector] public VignetteEffect vignetteEffect;

    /// <summary>
    /// Falls back to the camera reported by PlayerData and disables the component if none is found,
    /// because SlowFovPulse and SlowFov write playerCamera.fieldOfView every frame.
    /// </summary>
    void Start()
    {
        if (playerCamera == null)
        {
            if (PlayerData.instace != null)
            {
                Transform playerCamTransform = PlayerData.instace.GetPlayerCameraTransform;
                if (playerCamTransform != null)
                {
                    playerCamera = playerCamTransform.GetComponent<Camera>();
                }
            }
            
            if (playerCamera == null)
            {
                Debug.LogError("No player camera found for HeartFov. Disabling script.", this);
                enabled = false;
                return;
            }
        }
        // The field of view at start is the baseline that every reduction and every restore is
        // measured from.
        originalFoV = playerCamera.fieldOfView;

        if (vignetteEffect == null)
        {
            vignetteEffect = gameObject.GetComponent<VignetteEffect>();
        }

        if (glowObject != null)
        {
            originalGlowScale = glowObject.localScale;
            // At full ramp the glow targets 40% more than its starting scale, so a unit scale
            // grows toward 1.4 on each axis.
            maxGlowScale = originalGlowScale * 1.4f;
        }

        if (heartbeatSource != null)
        {
            heartbeatSource.clip = heartbeatClip;
            heartbeatSource.loop = true;
            heartbeatSource.volume = heartbeatVolume;
            heartbeatSource.playOnAwake = false;
        }       
    }

    void Update()
    {
        // Nothing runs until the shared EnteredArea flag is set. After leaving the area the
        // restoring branches still run until the heartbeat has stopped and the low-pass has faded.
        if (!HeartMezmerrizingForce.EnteredArea && !isPlayingHeartbeat && audioRamp < 0.001f) {return;}
        // Order matters: BreathingTimer advances the phase and SlowFovPulse advances rampUpTimer
        // before the glow, heartbeat and low-pass steps read them in the same frame.
        BreathingTimer();
        SlowFovPulse();
        GlowEffect();
        HeartbeatSound();
        LowPassFilter();
    }

    public void BreathingTimer()
    {
        if (IsAligning())
        {
            breathingTimer += Time.deltaTime * breathingSpeed;
        }
        else
        {
            breathingTimer = 0f;
        }
    }
    
    /// <summary>
    /// Same ramp as SlowFovPulse but without the breathing offset, vignette sync or death timer;
    /// Update calls SlowFovPulse instead.
    /// </summary>
    public void SlowFov()
    {
        if (IsAligning())
        {
            if (!isLooking)
                isLooking = true;

            rampUpTimer += Time.deltaTime;
            rampUpTimer = Mathf.Clamp(rampUpTimer, 0, maxRampUpTime);
            float t = rampUpTimer / maxRampUpTime;
            float targetFov = Mathf.Lerp(originalFoV, originalFoV - fieldOfViewReduction, t);
            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, targetFov, Time.deltaTime * 2f);
        }
        else
        {
            if (isLooking)
                isLooking = false;

            rampUpTimer = 0f;
            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, originalFoV,
                Time.deltaTime * fovRestoreSpeed);
        }
    }
    
    public void SlowFovPulse()
    {
        if (IsAligning())
        {
            if (!isLooking)
                isLooking = true;

            rampUpTimer += Time.deltaTime;
            rampUpTimer = Mathf.Clamp(rampUpTimer, 0, maxRampUpTime);
            float t = rampUpTimer / maxRampUpTime;
            // Example with originalFoV 60, reduction 20 and maxRampUpTime 20: after 10 seconds t
            // is 0.5, the ramp target is 50, and the sine offset swings it between 49 and 51 with
            // breathingAmplitude 1.
            float breathingOffset = Mathf.Sin(breathingTimer) * breathingAmplitude;
            float targetFov = Mathf.Lerp(originalFoV, originalFoV - fieldOfViewReduction, t);
            targetFov += breathingOffset;
            // Lerping by Time.deltaTime * 2 each frame eases the camera toward the target instead
            // of setting it, which smooths the pulse.
            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, targetFov, Time.deltaTime * 2f);
            vignetteEffect.SyncBeatingEffect(t, breathingTimer);

            // Triggered once when the ramp is full. The respawn waits deathtimer seconds and also
            // requires shouldDie.
            if (t>=1f && dieRoutine == null)
            {
                dieRoutine = StartCoroutine(DieByMesmerise());
            }
        }
        else
        {
            // The breathing phase is cleared here on the frame aligning stops; BreathingTimer also
            // zeroes it on every non-aligning frame.
            if (isLooking)
            {
                isLooking = false;
                breathingTimer = 0;
            }
            rampUpTimer = 0f;
            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, originalFoV,
                Time.deltaTime * fovRestoreSpeed);
            vignetteEffect.RestoreBeating();
        }
    }

    /// <summary>
    /// Clearing dieRoutine at the end lets SlowFovPulse start another wait on the next frame if t
    /// is still 1, so with shouldDie false it just re-checks every deathtimer seconds while
    /// aligning continues.
    /// </summary>
    private IEnumerator DieByMesmerise()
    {
        yield return new WaitForSeconds(deathtimer);

        if (RespawnManager.Instance != null && shouldDie)
        {
            // Field of view and vignette are snapped back at once here instead of waiting for the
            // restore easing.
            playerCamera.fieldOfView = originalFoV;
            vignetteEffect.RemoveVignettInstantly();
            RespawnManager.Instance.RespawnAtCurrent();
        }
        dieRoutine = null;
    }

    void GlowEffect()
    {
        if (glowObject == null)
            return;

        if (IsAligning())
        {
            // Reads rampUpTimer after SlowFovPulse has updated it, so its t matches the
            // field-of-view ramp; at t 0.5 the target is 1.2 times the original scale plus a
            // breathing wobble of up to 5% of it.
            float t = rampUpTimer / maxRampUpTime;
            float breathingScaleOffset = Mathf.Sin(breathingTimer) * 0.05f;
            
            Vector3 targetScale = Vector3.Lerp(originalGlowScale, maxGlowScale, t) + originalGlowScale * breathingScaleOffset;
            glowObject.localScale = Vector3.Lerp(glowObject.localScale, targetScale, Time.deltaTime * glowScaleSpeed * 2f);
        }
        else
        {
            // With the defaults the restore rate is 0.1 against a grow rate of 4, so the glow
            // shrinks back far more slowly than it grows.
            glowObject.localScale = Vector3.Lerp(glowObject.localScale, originalGlowScale, Time.deltaTime * glowRestoreSpeed);
        }
    }

    private void HeartbeatSound()
    {
        if (heartbeatSource == null || heartbeatClip == null)
            return;

        if (IsAligning())
        {
            // Play is called only on the first aligning frame, since calling it every frame would
            // restart the looping clip.
            if (!isPlayingHeartbeat)
            {
                heartbeatSource.Play();
                isPlayingHeartbeat = true;
            }
            float t = rampUpTimer / maxRampUpTime;

            // Pitch follows the ramp linearly: t 0.5 gives 1.1 with the default 0.9 to 1.3 range.
            heartbeatSource.pitch = Mathf.Lerp(heartbeatMinPitch, heartbeatMaxPitch, t);
        }
        else
        {
            // While isPlayingHeartbeat is set, Update's early-return check lets the frame run, so
            // the sound still gets stopped here after leaving the area.
            if (isPlayingHeartbeat)
            {
                isPlayingHeartbeat = false;
                heartbeatSource.Stop();
            }
        }
    }

    void LowPassFilter()
    {
        if (audioMixer == null)
            return;

        if (IsAligning())
        {
            float t = rampUpTimer / maxRampUpTime;
            audioRamp = Mathf.Lerp(audioRamp, t, Time.deltaTime * audioRampIncreaseSpeed);
        }
        else
        {
            // when not aligning, reset audioRamp to zero over time
            audioRamp = Mathf.Lerp(audioRamp, 0f, Time.deltaTime * lowPassFadeOutSpeed);
        }

        // audioRamp 0 keeps the target at 22000; audioRamp 0.5 gives 11250 with the defaults.
        float targetCutoff = Mathf.Lerp(lowPassCutoffNormal, lowPassCutoffMin, audioRamp);
        // GetFloat returns false when the mixer has no exposed parameter by that name, and then
        // the normal cutoff is used as the starting value.
        if (!audioMixer.GetFloat(lowPassParameter, out float currentCutoff))
        {
            currentCutoff = lowPassCutoffNormal;
        }

        // The cutoff is eased a second time toward its target, so it trails audioRamp instead of
        // jumping with it.
        float newCutoff = Mathf.Lerp(currentCutoff, targetCutoff, Time.deltaTime * lowPassRestoreSpeed);
        audioMixer.SetFloat(lowPassParameter, newCutoff);
    }
    
}
