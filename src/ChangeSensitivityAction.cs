/*
 * Registers MouseSenseModifier with MainCameraMover and fades the value it returns toward 1 or 0
 * over lerpDuration seconds, then unregisters it. hasAdded keeps repeat calls from adding the
 * delegate twice. Each fade starts from the current newMouseSense, which is 0 until a fade changes
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class ChangeSensitivityAction : MonoBehaviour
{
    /// <summary>
    /// Shared by both fades and read by the camera through MouseSenseModifier.
    /// </summary>
    private float newMouseSense;
    [ReadOnly] public float lerpDuration = 2;
    [ReadOnly] public bool hasAdded;

    void AddSensitivityModifier()
    {
        MainCameraMover.instance.AddSensitivityModifier(MouseSenseModifier);
    }

    public void LerpFromZeroToNormal(float newLerpDuration)
    {
        if (!hasAdded)
        {
            AddSensitivityModifier();
        }

        hasAdded = true;

        lerpDuration = newLerpDuration;
        // Does not stop a fade already running; both would write newMouseSense each frame.
        StartCoroutine(LerpToNormal());
    }

    public void LerpFromNormalToZero(float newLerpDuration)
    {
        if (!hasAdded)
        {
            AddSensitivityModifier();
        }

        hasAdded = true;

        lerpDuration = newLerpDuration;
        StartCoroutine(LerpToZero());
    }

    IEnumerator LerpToNormal()
    {
        float elapsedTime = 0f;
        float startValue = newMouseSense; // Start from the current mouse sense value

        while (elapsedTime < lerpDuration)
        {
            // t is taken before elapsedTime grows, so the last value inside the loop stays short
            // of the target.
            float t = elapsedTime / lerpDuration;
            newMouseSense = Mathf.Lerp(startValue, 1f, t); // Lerp to 1
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Ensure it finishes at 1 (normal sensitivity)
        MainCameraMover.instance.RemoveSensitivityModifier(MouseSenseModifier);
        hasAdded = false;
        // Set after removal, so this final value is kept for the next fade's start.
        newMouseSense = 1f;
    }

    IEnumerator LerpToZero()
    {
        float elapsedTime = 0f;
        float startValue = newMouseSense; // Start from the current mouse sense value

        while (elapsedTime < lerpDuration)
        {
            float t = elapsedTime / lerpDuration;
            newMouseSense = Mathf.Lerp(startValue, 0f, t); // Lerp to 0
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Ensure it finishes at 0 (no movement)
        MainCameraMover.instance.RemoveSensitivityModifier(MouseSenseModifier);
        hasAdded = false;
        newMouseSense = 0f;
    }

    float MouseSenseModifier()
    {
        return newMouseSense;
    }
}
