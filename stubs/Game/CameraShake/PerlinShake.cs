// Replacement for the Camera Shake package's PerlinShake: summed Perlin noise per axis, scaled by strength, an envelope and (with a source position) distance attenuation.
using System;
using UnityEngine;

public class PerlinShake : ICameraShake
{
    [Serializable]
    public class Params
    {
        public CameraDisplacement strength = new CameraDisplacement(Vector3.zero, new Vector3(2f, 2f, 0.8f));
        public NoiseMode[] noiseModes = { new NoiseMode(12f, 1f) };
        public Envelope.EnvelopeParams envelope = new Envelope.EnvelopeParams();
        public Attenuator.StrengthAttenuationParams attenuation = new Attenuator.StrengthAttenuationParams();
    }

    [Serializable]
    public struct NoiseMode
    {
        public float freq;
        public float amplitude;

        public NoiseMode(float freq, float amplitude)
        {
            this.freq = freq;
            this.amplitude = amplitude;
        }
    }

    readonly Params parameters;
    readonly Envelope envelope;
    readonly Vector3? sourcePosition;
    Vector2[] seeds = new Vector2[0];
    float time;

    public PerlinShake(Params parameters, float maxAmplitude = 1, Vector3? sourcePosition = null, bool manualStrengthControl = false)
    {
        this.parameters = parameters;
        this.sourcePosition = sourcePosition;
        envelope = new Envelope(parameters.envelope, maxAmplitude, manualStrengthControl);
    }

    public IAmplitudeController AmplitudeController => envelope;
    public CameraDisplacement CurrentDisplacement { get; private set; }
    public bool IsFinished { get; private set; }

    public void Init(Vector3 cameraPosition, Quaternion cameraRotation)
    {
        seeds = new Vector2[parameters.noiseModes.Length];
        for (int i = 0; i < seeds.Length; i++)
            seeds[i] = new Vector2(UnityEngine.Random.Range(0f, 1000f), UnityEngine.Random.Range(0f, 1000f));
        time = 0f;
    }

    public void Update(float deltaTime, Vector3 cameraPosition, Quaternion cameraRotation)
    {
        time += deltaTime;
        envelope.Update(deltaTime);

        CameraDisplacement noise = CameraDisplacement.Zero;
        for (int i = 0; i < seeds.Length; i++)
        {
            NoiseMode mode = parameters.noiseModes[i];
            noise += Noise(seeds[i], time * mode.freq) * mode.amplitude;
        }

        CameraDisplacement displacement = CameraDisplacement.Scale(noise, parameters.strength) * envelope.Intensity;
        if (sourcePosition.HasValue)
            displacement *= Attenuator.Strength(parameters.attenuation, sourcePosition.Value, cameraPosition);
        CurrentDisplacement = displacement;
        IsFinished = envelope.IsFinished;
    }

    // Six independent noise channels in [-1, 1]: position x, y, z and rotation x, y, z.
    static CameraDisplacement Noise(Vector2 seed, float t)
    {
        float Channel(int k) => Mathf.PerlinNoise(seed.x + t + k * 37.3f, seed.y + k * 11.9f) * 2f - 1f;
        return new CameraDisplacement(new Vector3(Channel(0), Channel(1), Channel(2)), new Vector3(Channel(3), Channel(4), Channel(5)));
    }
}
