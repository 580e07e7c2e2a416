/*
 * Shakes the camera by writing an offset into MainCameraMover each frame. Shake sets the duration,
 * the magnitude (times 5) and which curve to use. While the timer runs, Update samples Perlin
 * noise keyed on the time left and scales it by the curve at the current progress and by the
 * magnitude. When the timer runs out, the offset is zeroed once. Only the first instance is kept.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    public static ScreenShake Instance;
    [SerializeField] private AnimationCurve shakeCurve;
    [SerializeField] private AnimationCurve shakeCurveContinuous;
    private AnimationCurve currentCurve;
    private float shakeTimer;
    private float originalShakeTimer;
    private Vector3 originalLocalPosition;
    private bool hasReset;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Shake(float duration = 0.2f, float magnitude = 0.1f, ShakeCurveType curveType = ShakeCurveType.ShakeCurve)
    {
        // Screen shake turned off in the options starts no shake.
        if (Screenshake.Disabled) return;
        // UpdateMagnitude stores its argument as given, without this factor of 5.
        shakeMagnitude = magnitude * 5;

        shakeTimer = duration;
        // The starting duration is kept so Update can turn the time left into progress.
        originalShakeTimer = shakeTimer;

        switch (curveType)
        {
            case ShakeCurveType.ShakeCurve:
                currentCurve = shakeCurve;
                break;
            case ShakeCurveType.ShakeCurveContinuous:
                currentCurve = shakeCurveContinuous;
                break;
        }
    }

    public void UpdateMagnitude(float magnitude)
    {
        shakeMagnitude = magnitude;
    }

    public void Stop()
    {
        // The next Update sees no time left and zeroes the offset.
        shakeTimer = 0;
    }

    float shakeMagnitude = 0.1f;

    private void Update()
    {
        if(shakeTimer > 0)
        {
            hasReset = false;
            Vector3 nextPosition = MainCameraMover.instance.camParent.transform.position + MainCameraMover.instance.wantedNormalLocalPos;
            // InverseLerp runs from 0 at the start to 1 at the end. With a duration of 0.2 and
            // 0.05 left, the curve is sampled at 0.75.
            nextPosition += RandomNoise(shakeTimer) * currentCurve.Evaluate(Mathf.InverseLerp(originalShakeTimer, 0, shakeTimer)) * shakeMagnitude;

            // The position terms cancel out, so the offset is just the scaled noise.
            MainCameraMover.instance.offset = nextPosition - MainCameraMover.instance.camParent.transform.position - MainCameraMover.instance.wantedNormalLocalPos;

            shakeTimer -= Time.deltaTime;
        }
        else if(!hasReset)
        {
            // hasReset makes the zeroing happen only on the first frame after a shake, not on
            // every idle frame.
            hasReset = true;
            shakeTimer = 0;
            MainCameraMover.instance.offset = Vector3.zero;
        }
    }

    private Vector3 RandomNoise(float frequency)
    {
        // The noise coordinate moves by 50 per second of timer. Each axis samples a different
        // point, and subtracting 0.5 centres each value within about ±0.5.
        frequency *= 50;
        float x = Mathf.PerlinNoise(frequency, frequency) - 0.5f;
        float y = Mathf.PerlinNoise(frequency + 100, frequency - 100) - 0.5f;
        float z = Mathf.PerlinNoise(frequency - 100, frequency + 100) - 0.5f;

        return new Vector3(x, y, z);
    }

    public enum ShakeCurveType
    {
        ShakeCurve,
        ShakeCurveContinuous
    }
}
