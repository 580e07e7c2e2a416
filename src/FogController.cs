/*
 * Animates fog distance and falloff on a CustomPPFog in the profile toward targets set by SetFog,
 * and fades fog color toward the color given to SetTargetFogColor. Awake records the starting
 * values and OnDestroy writes them back. Update does all interpolation, and only while a SetFog
 * transition with nonzero length is running.
 */
using UnityEngine;
using UnityEngine.Rendering;


public class FogController : MonoBehaviour
{
    private float distanceValueOnStart;
    private float falloffValueOnStart;
    public VolumeProfile profile;


    /// <summary>
    /// The timer starts at 1, so nothing animates until SetFog resets it to 0.
    /// </summary>
    bool Running => timer < 1;

    float distanceTarget, previousDistanceTarget, falloffTarget, previousFalloffTarget;
    float timer = 1;
    float length;
    Color fogDefaultColor = Color.white;

    float fogTimer = 0;

    ColorParameter prevColor, targetColor;


    float CurrentDistance => Fog.FogDistance.value;
    public float CurrentFalloff => Fog.FogFalloff.value;

    CustomPPFog fog;
    /// <summary>
    /// The fog override is looked up once and cached. If TryGet finds none, the field stays null
    /// and the lookup repeats on the next access.
    /// </summary>
    CustomPPFog Fog
    {
        get
        {
            if (fog != null)
                return fog;

            profile.TryGet<CustomPPFog>(out var fogTemp);
            fog = fogTemp;
            return fog;
        }
    }

    bool IsValid => length != 0;

    public void SetFog(Vector3 combined)
    {
        SetFog(combined.x, combined.y, combined.z);
    }
    public void SetFog(float distance, float falloff, float time)
    {
        // Each transition starts from the previous target, not from the value shown now, so a call
        // in the middle of a transition restarts from the last target.
        previousFalloffTarget = falloffTarget;
        falloffTarget = falloff;
        previousDistanceTarget = distanceTarget;
        distanceTarget = distance;
        timer = 0;
        length = time;
    }

    private void Awake()
    {
        fogDefaultColor = Color.white;
        targetColor = new ColorParameter(fogDefaultColor);
        prevColor = new ColorParameter(fogDefaultColor);
        Fog.fogColor.value = fogDefaultColor;

        previousDistanceTarget = CurrentDistance;
        distanceTarget = CurrentDistance;
        distanceValueOnStart = CurrentDistance;

        previousFalloffTarget = CurrentFalloff;
        falloffTarget = CurrentFalloff;
        falloffValueOnStart = CurrentFalloff;
    }

    private void OnDestroy() => ResetMe();

    void ResetMe()
    {
        Fog.FogFalloff.value = falloffValueOnStart;
        Fog.FogDistance.value = distanceValueOnStart;
        Fog.fogColor.value = fogDefaultColor;
    }

    void Update()
    {
        if (!Running) return;
        // With time 0, IsValid is false: nothing changes and the timer stays at 0.
        if (!IsValid) return;

        if(Fog.fogColor.value != targetColor.value)
        {
            // The color fade always takes one second, whatever the length. It only moves forward
            // on frames where a distance transition is running.
            fogTimer += Time.deltaTime;
            fogTimer = Mathf.Min(fogTimer, 1);

            Color color = Color.Lerp(prevColor.value, targetColor.value, fogTimer);
            Fog.fogColor.value = color;
        }

        // Example: a time of 2 at 60 fps adds about 0.0083 per frame and reaches 1 after 2
        // seconds.
        timer += Time.deltaTime / length;
        timer = Mathf.Clamp01(timer);

        Fog.FogDistance.value = Mathf.Lerp(previousDistanceTarget, distanceTarget, timer);
        Fog.FogFalloff.value = Mathf.Lerp(previousFalloffTarget, falloffTarget, timer);

    }

    internal void SetTargetFogColor(ColorParameter newFogColor)
    {
        targetColor = newFogColor;
        // Copying the shown color lets the new fade start where the last one stopped.
        prevColor = new ColorParameter(Fog.fogColor.value);
        fogTimer = 0;
    }
}
