// Replacement for the Camera Shake package's Envelope: a 0..1 amplitude that rises, holds for the sustain time (or until told) and falls to zero, scaled by the shake's maxAmplitude.
using System;
using UnityEngine;

public class Envelope : IAmplitudeController
{
    [Serializable]
    public class EnvelopeParams
    {
        // Rise and fall rates in amplitude per second; sustain in seconds; degree shapes the output.
        public float amplitudeAccelaration = 1f;
        public float amplitudeSustain = 0f;
        public float amplitudeDecay = 1f;
        public Degree degree = Degree.Quadratic;
    }

    readonly EnvelopeParams parameters;
    readonly bool manualControl;
    // Callers pass intensities above 1 (1.2 for an explosion, falling "shake counts" 10..1): the envelope's rates shape a 0..1 curve and this scales it.
    readonly float maxAmplitude;
    float amplitude;
    float target;
    float sustained;
    bool finishing;

    public Envelope(EnvelopeParams parameters, float initialTargetAmplitude, bool manualControl)
    {
        this.parameters = parameters;
        this.manualControl = manualControl;
        maxAmplitude = initialTargetAmplitude;
        SetTargetAmplitude(initialTargetAmplitude);
    }

    public float Intensity => maxAmplitude * Power.Evaluate(amplitude, parameters.degree);
    public bool IsFinished => finishing && amplitude <= 0f;

    public void Update(float deltaTime)
    {
        if (amplitude < target) amplitude = Mathf.Min(target, amplitude + parameters.amplitudeAccelaration * deltaTime);
        else if (amplitude > target) amplitude = Mathf.Max(target, amplitude - parameters.amplitudeDecay * deltaTime);
        else if (!manualControl && !finishing)
        {
            sustained += deltaTime;
            if (sustained >= parameters.amplitudeSustain) Finish();
        }
    }

    public void SetTargetAmplitude(float value)
    {
        target = maxAmplitude > 0f ? Mathf.Clamp01(value / maxAmplitude) : 0f;
        finishing = false;
        sustained = 0f;
    }

    public void Finish()
    {
        target = 0f;
        finishing = true;
    }

    public void FinishImmediately()
    {
        amplitude = target = 0f;
        finishing = true;
    }
}
