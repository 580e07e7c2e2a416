/*
 * Drives a jaw bone from the loudness of an audio clip while it plays. Talk copies the clip's raw
 * samples into clipSampleData, scans them once to set minAmplitude and maxAmplitude, and starts
 * playback. It then runs a coroutine that, every updateFrequency seconds, reads the average
 * loudness at the playhead and rotates mouthBone about Z between closedRotation and openRotation.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class HalflifeMouth : MonoBehaviour
{
    public AudioClip audioClip;
    public Transform mouthBone;
    public float closedRotation;
    public float openRotation = 30f;
    public float updateFrequency = 0.1f;
    public float sensitivity = 1f;
    public float minAmplitude = 0.05f;
    public float maxAmplitude = 0.5f;
    public AudioSource audioSource;

    float[] clipSampleData;

    [Button ("Talk", enabledMode: EButtonEnableMode.Playmode)]
    public void Talk()
    {
        audioSource.clip = audioClip;
        // Samples are interleaved, so the buffer holds samples times channels floats.
        clipSampleData = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(clipSampleData, 0);

        FindMinMaxAmplitude();
        audioSource.Play();
        StartCoroutine(UpdateMouthPosition());
    }


    public void TalkAfterTime()
    {
        Invoke("Talk", 1f);
    }

    void FindMinMaxAmplitude()
    {
        int sampleWindow = 512;
        maxAmplitude = 0;
        minAmplitude = float.MaxValue;

        for (int i = 0; i < clipSampleData.Length; i += sampleWindow)
        {
            float sum = 0;
            int windowSize = Mathf.Min(sampleWindow, clipSampleData.Length - i);
            for (int j = i; j < i + windowSize; j++)
            {
                sum += Mathf.Abs(clipSampleData[j]);
            }

            float averageAmplitude = sum / windowSize;
            minAmplitude = Mathf.Min(minAmplitude, averageAmplitude);
            maxAmplitude = Mathf.Max(maxAmplitude, averageAmplitude);
        }

        // For an empty clip the loop never runs, and this line turns min from float.MaxValue into
        // 0 against a max of 0.
        minAmplitude = Mathf.Min(minAmplitude, maxAmplitude); // Ensure min is not higher than max
    }

    IEnumerator UpdateMouthPosition()
    {
        while (audioSource.isPlaying)
        {
            // timeSamples counts per channel, so multiplying by channels gives the index into the
            // interleaved buffer.
            int currentSample = audioSource.timeSamples * audioClip.channels;
            float normalizedAmplitude = GetAmplitude(currentSample);

            // Example: with min 0.02, max 0.2 and amplitude 0.11, InverseLerp gives 0.5 and
            // sensitivity 1 becomes 3. Lerp then takes 0.33 of the way, so with rotations 0 and 30
            // the jaw sits near 10 degrees.
            float dynamicSensitivity = sensitivity * Mathf.Lerp(1f, 5f, Mathf.InverseLerp(minAmplitude, maxAmplitude, normalizedAmplitude));
            float targetRotation = Mathf.Lerp(closedRotation, openRotation, normalizedAmplitude * dynamicSensitivity);

            mouthBone.localRotation = Quaternion.Euler(0f, 0f, targetRotation);

            yield return new WaitForSeconds(updateFrequency);
        }

        // Returns the jaw to closed once playback stops.
        mouthBone.localRotation = Quaternion.Euler(0f, 0f, closedRotation);
    }

    float GetAmplitude(int position)
    {
        float sum = 0;
        int sampleWindow = 1024;

        for (int i = position; i < position + sampleWindow && i < clipSampleData.Length; i++)
        {
            sum += Mathf.Abs(clipSampleData[i]);
        }

        // Divides by the full 1024 even when fewer samples remain near the clip's end, so the last
        // windows read quieter.
        float averageAmplitude = sum / sampleWindow;

        return averageAmplitude;
    }
}
