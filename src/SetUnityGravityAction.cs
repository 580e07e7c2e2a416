using System.Collections;
using UnityEngine;

/// <summary>
/// Sets the global physics gravity, either instantly or smoothly over a given duration.
/// </summary>
public class SetUnityGravityAction : MonoBehaviour
{
    [SerializeField] private Vector3 newGravity = Vector3.zero;
    [SerializeField] private float lerpDuration;

    private bool isLerping;
    Coroutine gravityLerpCoroutine;

    public void SetNewUnityGravity()
    {
        if (lerpDuration <= 0f)
        {
            Physics.gravity = newGravity;
            return;
        }
        
        // A new call restarts the lerp from whatever gravity is current, so an interrupted lerp
        // continues without a jump.
        if (gravityLerpCoroutine != null)
            StopCoroutine(gravityLerpCoroutine);

        gravityLerpCoroutine = StartCoroutine(LerpGravity());
    }

    private IEnumerator LerpGravity()
    {
        isLerping = true;
        Vector3 startGravity = Physics.gravity;
        float elapsedTime = 0f;
        
        while (elapsedTime < lerpDuration)
        {
            // Uses scaled time, so with timeScale 0 the lerp does not advance.
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / lerpDuration;
            
            // Use smooth step interpolation for nicer animation
            t = t * t * (3f - 2f * t);
            
            // The last frame can push t past 1, which Vector3.Lerp clamps.
            Physics.gravity = Vector3.Lerp(startGravity, newGravity, t);
            yield return null;
        }
        
        // Ensure exact final value
        Physics.gravity = newGravity;
        isLerping = false;
        gravityLerpCoroutine = null;
    }
}
