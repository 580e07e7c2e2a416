/*
 * Eases MainCameraMover.instance.heightModifier from its current value to newHeight over
 * timeToChange seconds, shaped by animationCurve, either on Start or when Invoke is called. With
 * onlyChangeWhilePlayerMoving set, the timer advances only on frames where the player is moving,
 * so the change pauses while they stand still.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangePlayerHeightAction : MonoBehaviour
{
    [SerializeField] private float newHeight;
    [SerializeField] private float timeToChange;
    [SerializeField] private AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    [SerializeField] private bool onlyChangeWhilePlayerMoving;
    [SerializeField] private bool changeOnStart = false;

    void Start()
    {
        if (changeOnStart)
        {
            Invoke();
        }
    }

    public void Invoke()
    {
        StartCoroutine(LerpPlayerHeight());
    }

    private IEnumerator LerpPlayerHeight()
    {
        float elapsed = 0f;
        // Read once when the coroutine begins; the curve blends from this to newHeight.
        float startHeight = MainCameraMover.instance.heightModifier;

        while (elapsed < timeToChange)
        {
            if (onlyChangeWhilePlayerMoving)
            {
                if (!PlayerController.Instance.isMoving)
                {
                    yield return null;
                    continue;
                }
            }

            elapsed += Time.deltaTime;
            // With timeToChange 2 and elapsed 0.5, t is 0.25 before the curve reshapes it.
            float t = Mathf.Clamp01(elapsed / timeToChange);
            float value = animationCurve.Evaluate(t);
            float height = Mathf.Lerp(startHeight, newHeight, value);
            MainCameraMover.instance.heightModifier = height;
            yield return null;
        }

        // Guarantees the exact target after the last frame step.
        MainCameraMover.instance.heightModifier = newHeight;
    }
}
