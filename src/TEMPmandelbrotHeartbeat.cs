/*
 * Runs a repeating heartbeat while the player can see the heart. Each cycle plays the attached
 * audio, pulses the fractal's fixed radius down and back, and plays four random sounds around the
 * camera at quarter intervals. Update starts a cycle only while isPlaying is false;
 * ResetHeartBeat, scheduled timeBetweenHeartbeat later, clears it so the next cycle can begin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TEMPmandelbrotHeartbeat : MonoBehaviour
{
    public float timeBetweenHeartbeat = 5f;

    public float pulseAmount = 0.5f;

    private AudioSource heartbeatAudio;

    private bool isPlaying = false;

    private const float minDistance = 50f;
    private const float maxDistance = 200f;

    [SerializeField]
    private MandelBoxController fractal;

    private float fixedRad;

    [SerializeField]
    private AnimationCurve organicMove;

    [SerializeField]
    private List<AudioClip> randomSounds;

    void Start()
    {
        // The radius captured here is the rest value every pulse starts from and returns to.
        fixedRad = fractal._FixedRadius2;
        heartbeatAudio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if(isPlaying == false && PlayerData.instace.canSeeHeart == true)
        {
            isPlaying = true;
            heartbeatAudio.Play();
            StartCoroutine(PulseFractal());

            // With the default 5 seconds, the next beat may start 5 seconds after this one, the
            // same length as the pulse coroutine.
            Invoke("ResetHeartBeat", timeBetweenHeartbeat);

            // With the default 5 seconds the four sounds land at 0, 1.25, 2.5 and 3.75 seconds.
            PlayRandomSoundAtRandomPosition();

            Invoke("PlayRandomSoundAtRandomPosition", timeBetweenHeartbeat / 4f);
            Invoke("PlayRandomSoundAtRandomPosition", (timeBetweenHeartbeat / 4f) * 2f);
            Invoke("PlayRandomSoundAtRandomPosition", (timeBetweenHeartbeat / 4f) * 3f);
        }
    }

    public void ResetHeartBeat()
    {
        isPlaying = false;
    }

    private IEnumerator PulseFractal()
    {
        float halfDuration = timeBetweenHeartbeat / 2f;
        float elapsedTime = 0f;

        while (elapsedTime < timeBetweenHeartbeat)
        {
            elapsedTime += Time.deltaTime;

            // PingPong climbs from 0 to halfDuration and falls back, so dividing gives 0 to 1 to 0
            // over the beat; with 5 seconds, 1.25 s gives 0.5 and 2.5 s gives 1.
            float pingPong = Mathf.PingPong(elapsedTime, halfDuration) / halfDuration;

            // At a curve value of 1 the radius is fixedRad minus pulseAmount, 0.5 smaller by
            // default; at 0 it is the rest radius.
            float newRadius = Mathf.Lerp(fixedRad, fixedRad - pulseAmount, organicMove.Evaluate(pingPong));
            fractal._FixedRadius2 = newRadius;

            yield return null;
        }
        // Restores the exact rest radius, since the last frame's step rarely lands the ping-pong
        // on zero.
        fractal._FixedRadius2 = fixedRad;
    }

    private void PlayRandomSoundAtRandomPosition()
    {
        if (randomSounds.Count == 0)
        {
            return;
        }

        AudioClip randomSound = randomSounds[Random.Range(0, randomSounds.Count)];
        // The offset is a point within 150 units of (50, 50, 50), so each axis lies between -100
        // and 200 relative to the camera.
        Vector3 randomPosition = (Random.insideUnitSphere * 150f) + (Vector3.one * 50f);

        SoundManager.Instance.PlayAudioOnLocation(randomSound, randomPosition + PlayerData.instace.playerCameraTransform.position, 1f, 1000f);
    }
}
