/*
 * Fades a RawImage to fully transparent over two seconds when F is pressed. A coroutine moves the
 * image's alpha from its current value to zero once per frame, then sets zero exactly at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : MonoBehaviour
{
    [SerializeField] private RawImage image;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
             StartCoroutine(FadeOut());
        }
    }


    IEnumerator FadeOut()
    {
        Color color = image.color;
        float startAlpha = color.a;
        float duration = 2f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // On the last frame elapsed / duration goes past 1, and Mathf.Lerp clamps t, so alpha
            // never drops below zero.
            float newAlpha = Mathf.Lerp(startAlpha, 0, elapsed / duration);
            color.a = newAlpha;
            image.color = color;
            yield return null;
        }

        color.a = 0;
        image.color = color;
        yield return null;
    }
}
