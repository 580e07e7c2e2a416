using Unity.VisualScripting;
using UnityEngine;

/// <summary>
/// Sums the listed waves both into the audio output and into a LineRenderer display. Update writes
/// to entries 0 and 1, so the list needs at least two waves.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SineWaveAudio : MonoBehaviour
{
    [System.Serializable]
    public struct SineWave
    {
        public float frequency; // Frequency of the sine wave in Hertz
        public float amplitude; // Amplitude of the sine wave
        public float initialPhase; // Initial phase in radians

        [HideInInspector]
        public float phase; // Current phase of the wave
    }
    public SliderHoldInteractable holdInteractable1;
    public SliderHoldInteractable holdInteractable2;
    public SliderHoldInteractable holdInteractable3;
    public SliderHoldInteractable holdInteractable4;

    // List of sine waves to generate
    public System.Collections.Generic.List<SineWave> sineWaves =
        new();

    // The length of the wave in world units
    public float length = 10.0f;

    // The scaling factor for the height of the wave
    public float heightScale = 1.0f;

    // The number of points used to draw the wave
    public int numPoints = 1000;

    // The scaling factor for the frequency of the wave
    public float frequencyScale = 0.01f;

    private float sampleRate; // Audio sample rate

    public LineRenderer lineRenderer; // Reference to the line renderer component

    void Start()
    {
        sampleRate = AudioSettings.outputSampleRate;

        // Set the line renderer to use local space
        if (lineRenderer != null)
        {
            lineRenderer.useWorldSpace = false;
        }

        // Reset the initial phase of each sine wave
        for (int i = 0; i < sineWaves.Count; i++)
        {
            var wave = sineWaves[i];
            // The display always starts at zero phase, whatever the Inspector holds.
            wave.initialPhase = 0; // Force initial phase to 0
            sineWaves[i] = wave;
        }
    }

    void Update()
    {
        // SineWave is a struct, so each entry is copied, changed and written back. Slider 0..1
        // maps linearly to 261.63..440 Hz; 0.5 gives about 350.8 Hz.
        var wave1 = sineWaves[0];
        wave1.frequency = Mathf.Lerp(261.63f, 440, holdInteractable1.sliderValue);
        wave1.amplitude = holdInteractable2.sliderValue;
        sineWaves[0] = wave1;

        var wave2 = sineWaves[1];
        wave2.frequency = Mathf.Lerp(261.63f, 440, holdInteractable3.sliderValue);
        wave2.amplitude = holdInteractable4.sliderValue;
        sineWaves[1] = wave2;

        if (lineRenderer != null)
        {
            // Update the number of positions
            lineRenderer.positionCount = numPoints;

            // Update the positions of the points
            Vector3[] positions = new Vector3[numPoints];

            for (int i = 0; i < numPoints; i++)
            {
                // numPoints must be at least 2, otherwise the divisor is zero.
                float x = ((float)i / (numPoints - 1) - 0.5f) * length; // X coordinate between -length/2 and length/2
                float y = 0.0f;

                // Evaluate the combined waveform at point x
                foreach (SineWave wave in sineWaves)
                {
                    float frequency = wave.frequency * frequencyScale;
                    // x / length runs from -0.5 to 0.5, so the line shows frequency *
                    // frequencyScale cycles: 440 Hz with 0.01 shows 4.4 cycles.
                    float phase = (x / length) * frequency * Mathf.PI * 2.0f + wave.initialPhase;
                    y += wave.amplitude * Mathf.Sin(phase);
                }

                y *= heightScale;

                // Store the position
                positions[i] = new Vector3(x, y, 0.0f);
            }

            // Apply the positions to the line renderer
            lineRenderer.SetPositions(positions);
        }
    }

    private void OnAudioFilterRead(float[] data, int channels)
    {
        int totalSamples = data.Length / channels;
        // Works on a copy; phases are written back by index at the end, so the list must keep its
        // length meanwhile.
        SineWave[] waves = sineWaves.ToArray();

        for (int i = 0; i < totalSamples; i++)
        {
            float sampleValue = 0;

            for (int w = 0; w < waves.Length; w++)
            {
                var wave = waves[w];
                sampleValue += wave.amplitude * Mathf.Sin(wave.phase);

                // At a 48000 Hz output rate, a 440 Hz wave advances about 0.0576 rad per sample.
                wave.phase += 2 * Mathf.PI * wave.frequency / sampleRate;
                // One subtraction is enough while the frequency stays below the sample rate.
                if (wave.phase > 2 * Mathf.PI)
                {
                    wave.phase -= 2 * Mathf.PI; // Wrap around to avoid overflow
                }

                waves[w] = wave; // Update the local array with the new phase
            }

            // Two waves of amplitude 1 can sum to 2; anything beyond ±1 is cut.
            sampleValue = Mathf.Clamp(sampleValue, -1f, 1f); // Clamp the sample value

            for (int j = 0; j < channels; j++)
            {
                // The same mono value goes to every interleaved channel.
                data[i * channels + j] = sampleValue;
            }
        }

        // Update the original waves with the modified phases at the end of the update cycle
        for (int i = 0; i < sineWaves.Count; i++)
        {
            var wave = sineWaves[i];
            wave.phase = waves[i].phase; // Store the modified phase back to the original list
            sineWaves[i] = wave;
        }
    }
}
