/*
 * Moves a sound point along the first spline of the attached container and plays random clips from
 * it at intervals. TriggerEffect starts the run; t grows by speed per second, so a speed of 0.1
 * covers the spline in about ten seconds.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Splines;

[RequireComponent(typeof(SplineContainer))]
public class MovingAudioSource : MonoBehaviour
{
    [SerializeField] private float speed = 0.1f;
    [SerializeField] private float cooldown;
    [SerializeField] AudioClip[] sounds;

    [MinMaxSlider(.5f, 1.5f)]
    [SerializeField] public Vector2 minMaxPitch;

    private Spline spline;
    private Vector3 soundPos;

    private bool isActive;

    private void Start()
    {
        spline = GetComponent<SplineContainer>().Splines[0];
    }

    public void TriggerEffect()
    {
        StartCoroutine(EffectLogic());
    }

    IEnumerator EffectLogic()
    {
        float t = 0;
        float nextSoundTime = cooldown;
        // Starting the timer at the interval makes the first clip play on the first frame. Each
        // play schedules the next one cooldown seconds later, so a cooldown of 0 plays a clip
        // every frame.
        float timer = nextSoundTime;

        isActive = true;

        while (t < 1)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;

            Vector3 splinePos = spline.EvaluatePosition(t);
            // The spline position is added as a plain offset, without this object's rotation or
            // scale.
            soundPos = transform.position + splinePos;

            t += speed * Time.deltaTime;

            if (timer >= nextSoundTime)
            {
                nextSoundTime += cooldown;
                SoundManager.Instance.PlayRandomPitchedAudioOnLocation(sounds[Random.Range(0, sounds.Length)], soundPos, .65f,
                    0.9f, 1.1f, 500f, 1f, AudioRolloffMode.Logarithmic);
            }
        }
        isActive = false;
    }

    private void OnDrawGizmosSelected()
    {
        if (!isActive) return;
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(soundPos, .125f);
    }
}
