/*
 * Plays a one-off animation on a mesh by driving its material's _displayFrame float through an
 * animation curve over timeToComplete seconds, optionally with a sound at the start. The Player
 * entering the trigger and a call to TriggerGenericMeshAnimTrigger both fetch the material and
 * start the Trigger coroutine. The coroutine exits while another run is in progress, and also
 * after the first run when triggerOnce is set.
 */
using System.Collections;
using UnityEngine;

public class GenericMeshAnimTrigger : MonoBehaviour
{
    [SerializeField] AudioClip audioClip;
    [SerializeField] AnimationCurve animationCurve;
    [SerializeField] GameObject meshObject;

    [SerializeField] bool reverse;
    [SerializeField] bool triggerOnce;

    [SerializeField] float volume = 1f;
    [SerializeField] float timeToComplete = 2f;

    Material meshMaterial;
    bool isInAnimation;

    /// <summary>
    /// Set on the first run when triggerOnce is on and never cleared, so every later trigger exits
    /// at once.
    /// </summary>
    bool hasTriggered;

    void Start()
    {
        GetMaterial();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            GetMaterial();
            StartCoroutine(Trigger());
        }
    }

    public void TriggerGenericMeshAnimTrigger()
    {
        GetMaterial();
        StartCoroutine(Trigger());
    }

    IEnumerator Trigger()
    {
        if (hasTriggered) yield break;
        // With triggerOnce on, any later call exits at the check above, so the isInAnimation check
        // below only matters when triggerOnce is off.
        if (triggerOnce) hasTriggered = true;

        if (isInAnimation)
        {
            Debug.LogError("Is already in animation, returning");
            yield break;
        }

        isInAnimation = true;

        float elapsedTime = 0;

        if (audioClip != null)
            SoundManager.Instance.PlayAudioOnLocation(audioClip, transform.position, volume, 500f, 1f, AudioRolloffMode.Logarithmic);

        // On the last pass the time is clamped to 1 (or 0 with reverse), so the final frame sets
        // the curve's exact end value.
        while (elapsedTime < timeToComplete)
        {
            // Increase elapsed time by the time that has passed since the last frame
            elapsedTime += Time.deltaTime;

            // Normalize the elapsed time to a value between 0 and 1
            float normalizedTime = Mathf.Clamp01(elapsedTime / timeToComplete);

            // reverse samples the curve from 1 down to 0. For example, a quarter of the way
            // through, the curve is sampled at 0.75.
            if (reverse) normalizedTime = 1 - normalizedTime;

            // Set the material's _displayFrame property using the animation curve
            meshMaterial.SetFloat("_displayFrame", animationCurve.Evaluate(normalizedTime));

            yield return null;
        }

        isInAnimation = false;

        yield return null;
    }

    void GetMaterial() => meshMaterial = meshObject.GetComponent<MeshRenderer>().material;



}
