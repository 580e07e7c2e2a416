/*
 * Tints the gamma of URP LiftGammaGain overrides over time, either on one volume or on every
 * volume in the scene. Start decides which overrides get written: the assigned renderingVolume,
 * which falls back to a volume named "Global Volume", or every volume that has the override.
 * Update then runs whichever of three modes are switched on: a sine rainbow, a smooth hue cycle
 * and a two-colour party mode. All three modes advance one shared timer against the
 * changePerSecond interval, so the overrides must be collected in Start before any mode writes.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class AcidTrip : MonoBehaviour
{
    [Header("Options for smooth acid")]
    [SerializeField] public float changePerSecond = 1f / 12f;
    /// <summary>
    /// Drives both the hue advance and the colour lerp; at 0.5 the hue goes from 0 to 1 in about
    /// two seconds.
    /// </summary>
    [SerializeField] public float changeSpeedSmoothly = 0.5f;
    
    [Header("Acid Options")]
    [SerializeField] public bool changePerSecondbool;
    [SerializeField] public bool changeSmoothly;
    [SerializeField] public bool usePartymode;
    [SerializeField] private float hue;


    [HideIf("useAllVolumes")]
    [SerializeField] public Volume renderingVolume;
    private LiftGammaGain liftGammaGain;
    [Tooltip("Finds all volumes and adds the acid effect to them")]
    [SerializeField] private bool useAllVolumes;
    private Volume[] volumes;
    /// <summary>
    /// Only filled when useAllVolumes is set, with one entry per volume whose profile holds a
    /// LiftGammaGain.
    /// </summary>
    private List<LiftGammaGain> gammaGains = new List<LiftGammaGain>();


    [SerializeField] public Color rainbowColor;
    [SerializeField] public Color procrastinationColor;
    [SerializeField] public float gamma;
    [HideInInspector] private float timer;
    [HideInInspector] private bool discoBool;
    
    void Start()
    {
        if (renderingVolume == null)
        {
            // Passing true makes the search include inactive objects.
            Volume[] allVolumes = FindObjectsOfType<Volume>(true);
                foreach (var vol in allVolumes)
                {
                    // The first volume whose GameObject name matches exactly is used.
                    if (vol.gameObject.name == "Global Volume")
                    {
                        renderingVolume = vol;
                        break;
                    }
                }
        }

        if (!useAllVolumes)
        {
            // TryGet leaves liftGammaGain null when the profile has no such override.
            renderingVolume.profile.TryGet<LiftGammaGain>(out liftGammaGain);
        }
        else
        {
            volumes = FindObjectsOfType<Volume>(true);
            foreach (var vol in volumes)
            {
                if (vol.profile.TryGet(out LiftGammaGain gain))
                {
                    gammaGains.Add(gain);
                }
            }
        }
    }

    void Update()
    {
        if (changePerSecondbool)
        {
            AcidPerSecond();
        }

        if (changeSmoothly)
        {
            AcidSmoothly();
        }

        if (usePartymode)
        {
            ProcrastinationMode();
        }
    }
    public void UpdateGamma()
    {
        // Party mode owns the gamma while it is on, so rainbow writes are skipped.
        if (!usePartymode)
        {
            if (useAllVolumes)
            {
                for (int i = 0; i < gammaGains.Count; i++)
                {
                    gammaGains[i].gamma.value = new Vector4(rainbowColor.r, rainbowColor.g, rainbowColor.b, 1);
                }
            }
            else
            {
                liftGammaGain.gamma.value = new Vector4(rainbowColor.r, rainbowColor.g, rainbowColor.b, 1);
            }
        }
    }
    void ProcrastinationMode()
    {
        timer += Time.deltaTime;
        // This alternates between two fixed colours each interval. It writes every collected
        // override when useAllVolumes is set, otherwise the single-volume override.
        if (timer > changePerSecond)
        {
            timer = 0;
            discoBool = !discoBool;
            if (discoBool)
            {
                Debug.Log("Should change procrastinationColor");
                procrastinationColor = new Color(0.96509254f, -0.16346686f, -0.8290401f);
                ApplyPartyGamma(new Vector4(procrastinationColor.r, procrastinationColor.g, procrastinationColor.b, -1));
            }
            else
            {
                Debug.Log("Should change procrastinationColor");
                procrastinationColor = new Color(0.43371227f, -0.96285635f, -0.96285635f);
                ApplyPartyGamma(new Vector4(procrastinationColor.r, procrastinationColor.g, procrastinationColor.b, -1));
            }
        }
    }
    private void ApplyPartyGamma(Vector4 value)
    {
        if (useAllVolumes)
        {
            for (int i = 0; i < gammaGains.Count; i++)
            {
                gammaGains[i].gamma.value = value;
            }
        }
        else
        {
            liftGammaGain.gamma.value = value;
        }
    }
    public void AcidPerSecond()
    {
        // Phase offsets of 2 and 4 radians keep the channels out of step, and each one ranges from
        // -1 to 1. For example, at time 0 the colour is (0, about 0.91, about -0.76).
        rainbowColor = new Color(Mathf.Sin(Time.time), Mathf.Sin(Time.time + 2.0f), Mathf.Sin(Time.time + 4.0f));
        gamma = UnityEngine.Random.Range(-1f, 1f);

        // The colour is recomputed every frame but is only pushed when the interval passes.
        timer += Time.deltaTime;
        if (timer > changePerSecond)
        {
            timer = 0;
            UpdateGamma();
        }
    }
    void AcidSmoothly()
    {
        timer += Time.deltaTime;
        Color hueShift = Color.HSVToRGB(hue, 1, 1);
        // The blend factor is small: at 0.5 and 60 fps it is about 0.008 of the remaining gap per
        // frame, so the colour trails the hue.
        rainbowColor = Color.Lerp(rainbowColor, hueShift, changeSpeedSmoothly * Time.deltaTime);
        
        hue += changeSpeedSmoothly * Time.deltaTime;
        // Resetting to 0 rather than subtracting 1 drops any overshoot.
        if (hue > 1f) hue = 0f;

        if (timer > changePerSecond)
        {
            timer = 0;

            if (useAllVolumes)
            {
                for (int i = 0; i < gammaGains.Count; i++)
                {
                    // The fourth component is 0 here, while UpdateGamma writes 1 and party mode
                    // writes -1.
                    gammaGains[i].gamma.value = new Vector4(rainbowColor.r, rainbowColor.g, rainbowColor.b, 0);
                }
            }
            else
            {
                // In this mode the single-volume path skips the write when no override was found.
                if (liftGammaGain != null)
                {
                    liftGammaGain.gamma.value = new Vector4(rainbowColor.r, rainbowColor.g, rainbowColor.b, 0);
                }
            }
        }
    }
}
