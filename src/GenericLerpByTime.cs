/*
 * Drives a progress value from 0 to 1 over a set duration, passing it to onLerp once per frame and
 * then firing OnFinished. Any Activate call made while a run is in progress is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericLerpByTime : MonoBehaviour
{
    public float time = 1f;
    public UnityEvent<float> onLerp = new UnityEvent<float>();
    public UnityEvent OnFinished;
    private float timer;
    private bool isActive = false;

    public void Activate()
    {
        if (!isActive)
            StartCoroutine(LerpLogic(time));
    }
    public void Activate(float newTime)
    {
        if (!isActive)
            StartCoroutine(LerpLogic(newTime));
    }

    private IEnumerator LerpLogic(float duration)
    {
        isActive = true;
        // A negative duration runs as its absolute value, and zero skips the loop and reports 1
        // once. For example, duration 2 gives 0.25 after 0.5 s and ends at exactly 1 through the
        // clamp.
        duration = Mathf.Abs(duration);
        if(duration != 0)
        {
            timer = 0;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                float focusAmount = Mathf.Clamp01(timer / duration);
                onLerp?.Invoke(focusAmount);
                yield return null;
            }
        }
        else
            onLerp?.Invoke(1f);
        OnFinished?.Invoke();
        isActive = false;
    }
}
