/*
 * Tilts a painting about its local X axis at start. When interacted with, the painting swings to a
 * corrected angle along an animation curve. Pressing R restores the tilt and allows interaction
 * again.
 */
using System.Collections;
using UnityEngine;

public class PaintingInteractable : Interactable
{

    [SerializeField] AnimationCurve curve;
    [SerializeField] float correctedXValue;
    [SerializeField] float timeToAngle = 1.5f;
    [SerializeField] float angledXValue = 33f;

    private void Start()
    {
        // A tilt of zero in the inspector is treated as a request for a random tilt between -33
        // and 33 degrees.
        if (angledXValue == 0)
        {
            angledXValue = Random.Range(-33f, 33f);
        }
        transform.localEulerAngles = new Vector3(angledXValue, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetAngle();
        }
    }

    private void ResetAngle()
    {
        transform.localEulerAngles = new Vector3(angledXValue, transform.localEulerAngles.y, transform.localEulerAngles.z);
        CanInteract = true;
    }

    public override void Interact()
    {
        base.Interact();

        // Blocks further interaction during and after the swing, until R resets it.
        CanInteract = false;
        StartCoroutine(AnglePainting());
    }

    IEnumerator AnglePainting()
    {
        float timeElasped = 0;
        float newXValue;

        while (timeElasped <= 1f)
        {
            // Progress runs from 0 to 1 over timeToAngle seconds. The loop ends after the first
            // frame past 1, so the last step can go slightly beyond the curve's end.
            timeElasped += Time.deltaTime / timeToAngle;

            newXValue = UnclampedLerp(angledXValue, this.correctedXValue, curve.Evaluate(timeElasped));

            transform.localEulerAngles = new Vector3(newXValue, transform.localEulerAngles.y, transform.localEulerAngles.z);

            yield return null;
        }


        yield return null;
    }

    /// <summary>
    /// Unlike Mathf.Lerp, t is not clamped, so curve values outside 0 to 1 overshoot the target.
    /// For example, t of 1.2 from 33 to 0 gives -6.6.
    /// </summary>
    public static float UnclampedLerp(float a, float b, float t)
    {
        return (1.0f - t) * a + t * b;
    }
}
