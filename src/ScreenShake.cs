/*
 * Shakes the attached transform's local position with Perlin noise whose strength follows a
 * falloff curve over the shake's duration. Length, speed and magnitude are static, so
 * SimplifiedShake, EnableContinuousShake or DisableContinuousShake called from anywhere drive
 * every Screenshake in the scene. Nothing moves while the game setting turns screen shake off.
 */
using UnityEngine;

public class Screenshake : MonoBehaviour
{
    public static bool Disabled
    {
        get
        {
            return !GameSettings.ScreenShake;
        }
    }

    /// <summary>
    /// The curve is sampled at the elapsed fraction: with total_length 2 and 0.5 seconds left it
    /// reads the curve at 0.75.
    /// </summary>
    float Limiter => falloff_profile.Evaluate((total_length - RemainingTime) / total_length);
    /// <summary>
    /// -1 marks an optional argument as unset, so the preset value stays.
    /// </summary>
    const float OVERRIDE = -1;

    static float total_length;
    static float time_left;
    static float speed;
    static float magnitude;

    public float limiterDebug;
    [Range(0, 1)] public float degree_Of_Normalization;
    public AnimationCurve falloff_profile;

    public enum Simplified_Settings { Small, Medium, Large, Smooth, Axe, Portculis, BringElevator };

    static bool Shaking => RemainingTime > 0;

    private static float dt => Time.deltaTime;

    static Vector2 seed;

    public static void SimplifiedShake(Simplified_Settings setting, float overrideTime = OVERRIDE, float overrideSpeed = OVERRIDE, float overrideMagnitude = OVERRIDE)
    {
        FetchPreset(setting, out float duration, out float frequency, out float amplitude);
        RemainingTime = duration;
        Speed = frequency;
        Magnitude = amplitude;

        if (overrideSpeed != OVERRIDE) Speed = overrideSpeed;
        if (overrideTime != OVERRIDE) RemainingTime = overrideTime;
        if (overrideMagnitude != OVERRIDE) Magnitude = overrideMagnitude;

        // total_length is taken after the overrides so the falloff fraction spans the time
        // actually used.
        total_length = RemainingTime;
    }

    public static void EnableContinuousShake(Simplified_Settings setting, float overrideSpeed = OVERRIDE, float overrideMagnitude = OVERRIDE)
    {
        FetchPreset(setting, out _, out float frequency, out float amplitude);

        Speed = frequency;
        Magnitude = amplitude;
        // A very long duration keeps the elapsed fraction close to 0, so the curve stays near its
        // start until DisableContinuousShake.
        RemainingTime = 99999;
        total_length = 99999;

        if (overrideSpeed != OVERRIDE) Speed = overrideSpeed;
        if (overrideMagnitude != OVERRIDE) Magnitude = overrideMagnitude;

    }

    public static void DisableContinuousShake(float envelope = .5f)
    {
        // Resetting both to the envelope restarts the falloff curve from its start and ends the
        // shake after envelope seconds.
        total_length = envelope;
        RemainingTime = envelope;
    }

    #region persistent variables (occur over all graph shake &  simplified shakes)
    public static float RemainingTime { get => time_left; set => time_left = value; }
    public static float Speed { get => speed; set => speed = value; }
    public static float Magnitude { get => magnitude; set => magnitude = value; }
    #endregion

    private void Update()
    {
        if (!Shaking) { return; }

        // While disabled the countdown is not advanced, so a pending shake resumes if the setting
        // is turned back on.
        if (Disabled) { return; }

        RemainingTime -= dt;

        Vector2 noise = GetNoise();
        limiterDebug = Limiter;

        transform.localPosition = noise * Limiter;

    }

    void Start()
    {
        seed = new Vector2(Random.value * 100, Random.value * 101);
    }

    Vector2 GetNoise()
    {
        float time = Time.time * Speed;

        // Perlin output in 0 to 1 is mapped to -1 to 1 and scaled by Magnitude; the separate seed
        // offsets give each axis its own path.
        return Magnitude * new Vector2(Mathf.Lerp(-1, 1, Mathf.PerlinNoise(seed.x + time, 0)), Mathf.Lerp(-1, 1, Mathf.PerlinNoise(seed.y + time, 0)));
    }

    static void FetchPreset(Simplified_Settings setting, out float duration, out float frequency, out float amplitude)
    {
        switch (setting)
        {
            default: duration = 1; frequency = 70; amplitude = .15f; break;
            case Simplified_Settings.Small: duration = 1; frequency = 60; amplitude = .1f; break;
            case Simplified_Settings.Medium: duration = 1.75f; frequency = 85; amplitude = .17f * 1.25f; break;
            case Simplified_Settings.Large: duration = 2; frequency = 95; amplitude = .5f; break;

            case Simplified_Settings.Smooth: duration = 2; frequency = 30; amplitude = 100; break;
            case Simplified_Settings.Axe: duration = .25f; frequency = 62; amplitude = .21f/2; break;
            case Simplified_Settings.Portculis: duration = 10; frequency = 25; amplitude = .04f; break;
            case Simplified_Settings.BringElevator: duration = 1; frequency = 80; amplitude = .02F + .01f; break;

        }


    }
}
