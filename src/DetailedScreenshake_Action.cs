/*
 * Triggers camera shakes through CameraShaker by building PerlinShake parameter sets in code. Each
 * public Shake method picks one of six hard-coded presets, builds it fresh, and hands it to a new
 * PerlinShake along with a strength factor and a source position. The global multipliers scale
 * each preset's position and rotation strength at build time, so inspector edits take effect on
 * the next shake. The custom preset, the context-menu test entries and the directional variant all
 * reuse this same path.
 */
using DG.Tweening;
using UnityEngine;

public class DetailedScreenshake_Action : MonoBehaviour
{
    [Header("Global Multipliers")]
    [SerializeField] private float globalPositionMultiplier = 1f;
    [SerializeField] private float globalRotationMultiplier = 1f;

    [Header("Custom Preset")]
    [SerializeField] public PerlinShake.Params customPreset;
    [SerializeField] public bool usePositionOfTransform = false;
    
    /// <summary>
    /// Picks the source point for every shake except ShakeExplosionAtPosition. It returns this
    /// object's position when usePositionOfTransform is set, and otherwise the player camera's
    /// position, which requires PlayerData.instace to be assigned.
    /// </summary>
    private Vector3 GetShakePosition()
    {
        if (usePositionOfTransform)
        {
            return transform.position;
        }
        else
        {
            return PlayerData.instace.playerCameraTransform.position;
        }
    }

    //STRENGTH PRESET
    private PerlinShake.Params GetLargeShakePreset()
    {
        // A new Params object is built on each call, so callers such as ShakeDirectional can
        // change the returned preset without affecting later shakes. The first vector is
        // positional strength per axis and the second is rotational; with both multipliers at 1
        // they come to 3, 3, 1.5 and 8, 8, 4.
        var parameters = new PerlinShake.Params();
        parameters.strength = new CameraDisplacement(
            new Vector3(3f, 3f, 1.5f) * globalPositionMultiplier,
            new Vector3(8f, 8f, 4f) * globalRotationMultiplier
        );

        parameters.noiseModes = new PerlinShake.NoiseMode[]
        {
            new PerlinShake.NoiseMode(6f, 1f),    // Very slow, strong base motion
            new PerlinShake.NoiseMode(12f, 0.6f), // Slow secondary motion
            new PerlinShake.NoiseMode(24f, 0.3f), // Medium tertiary motion
            new PerlinShake.NoiseMode(36f, 0.15f) // Subtle high frequency detail
        };

        // After Rumble, Large holds its amplitude longest, with a sustain of 0.4.
        parameters.envelope = new Envelope.EnvelopeParams
        {
            amplitudeAccelaration = 80f,
            amplitudeSustain = 0.4f,
            amplitudeDecay = 0.8f,
            degree = Degree.Quadratic
        };

        parameters.attenuation = new Attenuator.StrengthAttenuationParams
        {
            clippingDistance = 10f,
            falloffScale = 40f,
            falloffDegree = Degree.Quadratic,
            axesMultiplier = Vector3.one
        };

        return parameters;
    }
    /// <summary>
    /// Medium sits between Large and Small in strength, sustain, clipping distance and falloff
    /// scale.
    /// </summary>
    private PerlinShake.Params GetMediumShakePreset()
    {
        var parameters = new PerlinShake.Params();
        parameters.strength = new CameraDisplacement(
            new Vector3(1.8f, 1.8f, 0.8f) * globalPositionMultiplier,
            new Vector3(5f, 5f, 2.5f) * globalRotationMultiplier
        );

        parameters.noiseModes = new PerlinShake.NoiseMode[]
        {
            new PerlinShake.NoiseMode(8f, 1f),    // Slow base motion
            new PerlinShake.NoiseMode(16f, 0.5f), // Medium secondary motion
            new PerlinShake.NoiseMode(28f, 0.25f) // Subtle high frequency detail
        };

        parameters.envelope = new Envelope.EnvelopeParams
        {
            amplitudeAccelaration = 60f,
            amplitudeSustain = 0.2f,
            amplitudeDecay = 1.2f,
            degree = Degree.Quadratic
        };

        parameters.attenuation = new Attenuator.StrengthAttenuationParams
        {
            clippingDistance = 6f,
            falloffScale = 25f,
            falloffDegree = Degree.Quadratic,
            axesMultiplier = Vector3.one
        };

        return parameters;
    }
    /// <summary>
    /// Small has the lowest strength of the six presets and uses only two noise modes, the fewest
    /// of any. It shares a Cubic envelope only with Explosion.
    /// </summary>
    private PerlinShake.Params GetSmallShakePreset()
    {
        var parameters = new PerlinShake.Params();
        parameters.strength = new CameraDisplacement(
            new Vector3(0.8f, 0.8f, 0.3f) * globalPositionMultiplier,
            new Vector3(2.5f, 2.5f, 1f) * globalRotationMultiplier
        );

        parameters.noiseModes = new PerlinShake.NoiseMode[]
        {
            new PerlinShake.NoiseMode(10f, 1f),   // Medium base motion
            new PerlinShake.NoiseMode(22f, 0.3f)  // Subtle high frequency detail
        };

        parameters.envelope = new Envelope.EnvelopeParams
        {
            amplitudeAccelaration = 50f,
            amplitudeSustain = 0.08f,
            amplitudeDecay = 2f,
            degree = Degree.Cubic
        };

        parameters.attenuation = new Attenuator.StrengthAttenuationParams
        {
            clippingDistance = 4f,
            falloffScale = 15f,
            falloffDegree = Degree.Quadratic,
            axesMultiplier = Vector3.one
        };

        return parameters;
    }
    /// <summary>
    /// Impact has the highest acceleration (200), the highest decay (5), the shortest sustain
    /// (0.02) and the fastest noise modes of the six presets. It is the only preset with a Cubic
    /// falloff degree.
    /// </summary>
    private PerlinShake.Params GetImpactShakePreset()
    {
        var parameters = new PerlinShake.Params();
        parameters.strength = new CameraDisplacement(
            new Vector3(2.5f, 2.5f, 1f) * globalPositionMultiplier,
            new Vector3(7f, 7f, 3f) * globalRotationMultiplier
        );

        parameters.noiseModes = new PerlinShake.NoiseMode[]
        {
            new PerlinShake.NoiseMode(18f, 1f),   // Fast base motion
            new PerlinShake.NoiseMode(35f, 0.4f), // Medium frequency
            new PerlinShake.NoiseMode(50f, 0.2f)  // High frequency detail
        };

        parameters.envelope = new Envelope.EnvelopeParams
        {
            amplitudeAccelaration = 200f,
            amplitudeSustain = 0.02f,
            amplitudeDecay = 5f,
            degree = Degree.Quadric
        };

        parameters.attenuation = new Attenuator.StrengthAttenuationParams
        {
            clippingDistance = 5f,
            falloffScale = 20f,
            falloffDegree = Degree.Cubic,
            axesMultiplier = Vector3.one
        };

        return parameters;
    }
    /// <summary>
    /// Rumble is the slow counterpart to Impact. It has the lowest acceleration (4), the longest
    /// sustain (2), the lowest decay (0.3), the slowest noise modes and the widest clipping
    /// distance and falloff scale. It uses Linear curves for both envelope and falloff.
    /// </summary>
    private PerlinShake.Params GetRumbleShakePreset()
    {
        var parameters = new PerlinShake.Params();
        parameters.strength = new CameraDisplacement(
            new Vector3(1f, 1f, 0.4f) * globalPositionMultiplier,
            new Vector3(3f, 3f, 1.5f) * globalRotationMultiplier
        );

        parameters.noiseModes = new PerlinShake.NoiseMode[]
        {
            new PerlinShake.NoiseMode(3f, 1f),    // Very slow base motion
            new PerlinShake.NoiseMode(6f, 0.7f),  // Slow secondary motion
            new PerlinShake.NoiseMode(10f, 0.4f), // Medium tertiary motion
            new PerlinShake.NoiseMode(16f, 0.2f)  // Higher frequency detail
        };

        parameters.envelope = new Envelope.EnvelopeParams
        {
            amplitudeAccelaration = 4f,
            amplitudeSustain = 2f,
            amplitudeDecay = 0.3f,
            degree = Degree.Linear
        };

        parameters.attenuation = new Attenuator.StrengthAttenuationParams
        {
            clippingDistance = 12f,
            falloffScale = 50f,
            falloffDegree = Degree.Linear,
            axesMultiplier = Vector3.one
        };

        return parameters;
    }
    /// <summary>
    /// Explosion has the largest base strength of the six presets, 4, 4, 2 in position and 10, 10,
    /// 5 in rotation, but the shortest clipping distance, 3.
    /// </summary>
    private PerlinShake.Params GetExplosionShakePreset()
    {
        var parameters = new PerlinShake.Params();
        parameters.strength = new CameraDisplacement(
            new Vector3(4f, 4f, 2f) * globalPositionMultiplier,
            new Vector3(10f, 10f, 5f) * globalRotationMultiplier
        );

        parameters.noiseModes = new PerlinShake.NoiseMode[]
        {
            new PerlinShake.NoiseMode(8f, 1f),    // Sharp initial impact
            new PerlinShake.NoiseMode(20f, 0.5f), // Secondary shock
            new PerlinShake.NoiseMode(40f, 0.25f) // Fine shockwave details
        };

        parameters.envelope = new Envelope.EnvelopeParams
        {
            amplitudeAccelaration = 150f,
            amplitudeSustain = 0.05f,
            amplitudeDecay = 1.5f,
            degree = Degree.Cubic
        };

        parameters.attenuation = new Attenuator.StrengthAttenuationParams
        {
            clippingDistance = 3f,
            falloffScale = 35f,
            falloffDegree = Degree.Quadratic,
            axesMultiplier = Vector3.one
        };

        return parameters;
    }

    /// <summary>
    /// Passes customPreset exactly as set in the inspector, so unlike the built-in presets it is
    /// not scaled by the global multipliers.
    /// </summary>
    public void ShakeCustomPreset(float strength = 1.0f)
    {
        CameraShaker.Shake(new PerlinShake(customPreset, strength, GetShakePosition(), false));
    }

    /// <summary>
    /// These context-menu entries fire a preset at full strength from the inspector, for checking
    /// the feel in the editor.
    /// </summary>
    [ContextMenu("Test Small Shake")]
    private void TestSmallShake()
    {
        ShakeSmall();
    }

    [ContextMenu("Test Medium Shake")]
    private void TestMediumShake()
    {
        ShakeMedium();
    }

    [ContextMenu("Test Large Shake")]
    private void TestLargeShake()
    {
        ShakeLarge();
    }

    [ContextMenu("Test Impact Shake")]
    private void TestImpactShake()
    {
        ShakeImpact();
    }

    [ContextMenu("Test Explosion Shake")]
    private void TestExplosionShake()
    {
        ShakeExplosion();
    }

    // Shake methods at full strength
    public void ShakeLarge()
    {
        // The full-strength methods pass 1 as the strength factor. The WithStrength variants below
        // use the same preset and source position but pass the caller's value instead.
        CameraShaker.Shake(new PerlinShake(GetLargeShakePreset(), 1f, GetShakePosition(), false));
    }

    public void ShakeMedium()
    {
        CameraShaker.Shake(new PerlinShake(GetMediumShakePreset(), 1f, GetShakePosition(), false));
    }

    public void ShakeSmall()
    {
        CameraShaker.Shake(new PerlinShake(GetSmallShakePreset(), 1f, GetShakePosition(), false));
    }

    public void ShakeImpact()
    {
        CameraShaker.Shake(new PerlinShake(GetImpactShakePreset(), 1f, GetShakePosition(), false));
    }

    public void ShakeRumble()
    {
        CameraShaker.Shake(new PerlinShake(GetRumbleShakePreset(), 1f, GetShakePosition(), false));
    }

    public void ShakeExplosion()
    {
        CameraShaker.Shake(new PerlinShake(GetExplosionShakePreset(), 1f, GetShakePosition(), false));
    }

    // Methods that accept strength parameter
    public void ShakeLargeWithStrength(float strength)
    {
        CameraShaker.Shake(new PerlinShake(GetLargeShakePreset(), strength, GetShakePosition(), false));
    }

    public void ShakeMediumWithStrength(float strength)
    {
        CameraShaker.Shake(new PerlinShake(GetMediumShakePreset(), strength, GetShakePosition(), false));
    }

    public void ShakeSmallWithStrength(float strength)
    {
        CameraShaker.Shake(new PerlinShake(GetSmallShakePreset(), strength, GetShakePosition(), false));
    }

    public void ShakeImpactWithStrength(float strength)
    {
        CameraShaker.Shake(new PerlinShake(GetImpactShakePreset(), strength, GetShakePosition(), false));
    }

    public void ShakeRumbleWithStrength(float strength)
    {
        CameraShaker.Shake(new PerlinShake(GetRumbleShakePreset(), strength, GetShakePosition(), false));
    }

    public void ShakeExplosionWithStrength(float strength)
    {
        CameraShaker.Shake(new PerlinShake(GetExplosionShakePreset(), strength, GetShakePosition(), false));
    }

    /// <summary>
    /// Uses the given position as the source instead of GetShakePosition, so usePositionOfTransform
    /// has no effect here. The default strength is 1.2 rather than 1.
    /// </summary>
    public void ShakeExplosionAtPosition(Vector3 position, float strength = 1.2f)
    {
        CameraShaker.Shake(new PerlinShake(GetExplosionShakePreset(), strength, position, false));
    }

    public void ShakeDirectional(Vector3 direction, float strength = 1.0f)
    {
        // Starts from the Impact preset and scales its positional strength on each axis by the
        // absolute direction component plus 0.5, leaving rotation unchanged.
        var parameters = GetImpactShakePreset();
        // With both multipliers at 1 and direction (1, 0, 0), the factors are 1.5, 0.5, 0.5, so
        // 2.5, 2.5, 1 becomes 3.75, 1.25, 0.5. Because of Mathf.Abs, opposite directions give the
        // same result, and a zero vector halves every axis.
        parameters.strength = new CameraDisplacement(
            Vector3.Scale(parameters.strength.position, new Vector3(Mathf.Abs(direction.x) + 0.5f, Mathf.Abs(direction.y) + 0.5f, Mathf.Abs(direction.z) + 0.5f)),
            parameters.strength.eulerAngles
        );
        // The direction only changes strength; the source point still comes from GetShakePosition.
        CameraShaker.Shake(new PerlinShake(parameters, strength, GetShakePosition(), false));
    }
}
