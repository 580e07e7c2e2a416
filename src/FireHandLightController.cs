/*
 * Single-instance controller that fades a light up to a fixed intensity or down to zero over
 * separate durations. Starting a new fade stops the running one, so only one coroutine drives the
 * light at a time.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;

public class FireHandLightController : MonoBehaviour
{
    public static FireHandLightController instance;

    [SerializeField]
    private Light fireHandLight;

    [ShowNonSerializedField]
    private float lightIntensity = 5f; 
    [ShowNonSerializedField]
    private float enableDuration = 0.65f; 
    [ShowNonSerializedField]
    private float disableDuration = 0.55f;

    [ShowNonSerializedField]
    private bool isTransitioning = false;
    private Coroutine currentTransition;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            return;
        }

        // A second copy destroys its whole GameObject, not just this component.
        Debug.LogError("A version of FireHandLightController already exists in the scene, deleting this object " + gameObject.name, this);
        Destroy(gameObject);
    }

    public void EnableLight()
    {
        StartTransition(true);
    }

    public void DisableLight()
    {
        StartTransition(false);
    }

    private void StartTransition(bool enable)
    {
        if (currentTransition != null)
        {
            StopCoroutine(currentTransition);
        }

        currentTransition = StartCoroutine(TransitionLight(enable));
    }

    private IEnumerator TransitionLight(bool enable)
    {
        isTransitioning = true;

        // Fading starts from the light's present intensity, so a fade that is cut off resumes from
        // where it was: disabling at 2.5 ramps from 2.5 to 0 over 0.55 seconds.
        float startIntensity = fireHandLight.intensity;
        float targetIntensity = enable ? lightIntensity : 0;
        float duration = enable ? enableDuration : disableDuration;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration; 

            fireHandLight.intensity = Mathf.Lerp(startIntensity, targetIntensity, t);

            yield return null;
        }

        // The last frame's t can exceed 1; Lerp clamps it, and this line pins the exact target
        // anyway.
        fireHandLight.intensity = targetIntensity;
        isTransitioning = false;
        currentTransition = null;
    }
}
