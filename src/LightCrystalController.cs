/*
 * Reacts to spotlight beams entering and leaving. Each enter or exit changes the beam count and
 * fires the matching UnityEvent. It also restarts a half-second SmoothStep tween that moves the
 * point light, spot angles and two object scales toward the storedLightData entry indexed by that
 * count. Start disables the object when pointLight or lightSphere is missing.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LightCrystalController : MonoBehaviour, ISpotlightReciever
{
    /// <summary>
    /// Not guarded against going below zero; the index clamp in LerpToNewLightData keeps any value
    /// inside the list.
    /// </summary>
    [ReadOnly]public int lightBeamsDirected;
    [ReadOnly] public bool isLerping;
    [SerializeField]private UnityEvent onLightAdded = new UnityEvent();
    [SerializeField]private UnityEvent onLightRemoved = new UnityEvent();

    [SerializeField]private Light pointLight;
    [SerializeField]private Light spotLight;
    [SerializeField]private GameObject lightSphere;
    [SerializeField]private GameObject onBulb;

    [SerializeField] private List<LightData> storedLightData = new List<LightData>();
    [SerializeField] private float lerpDuration = 0.5f;

    private void Start()
    {
        if(pointLight == null || lightSphere == null)
        {
            Debug.LogError("MISSING REFERENCES ON " +gameObject.name +":  DISABLING Object and Script", this);
            gameObject.SetActive(false);
            this.enabled = false;
            return;
        }
    }

    public void AddLightSource()
    {
        Debug.Log("added light");
        lightBeamsDirected++;
        CalibrateCrystal();
    }

    public void RemoveLightSource()
    {
        Debug.Log("removed light");

        lightBeamsDirected--;
        CalibrateCrystal();
    }
    private void CalibrateCrystal()
    {
        // The new tween reads its start values from the lights' current state, so an interrupted
        // tween continues from where it stopped.
        if (isLerping) StopAllCoroutines();
        StartCoroutine(LerpToNewLightData());
    }
    private IEnumerator LerpToNewLightData()
    {
        // Clamp the lightBeamsDirected index to the valid range of indices
        int clampedIndex = Mathf.Clamp(lightBeamsDirected, 0, storedLightData.Count - 1);
        LightData lightData = storedLightData[clampedIndex];

        float startIntensity = pointLight.intensity;
        float startRange = pointLight.range;
        float startOuterAngle = spotLight.spotAngle;

        Vector3 lightSphereStartScale = lightSphere.transform.localScale;
        Vector3 onLightBuldstartScale = onBulb.transform.localScale;


        float targetIntensity = lightData.lightIntensity;
        float targetRange = lightData.lightRange;
        float targetOuterAngle = lightData.spotlightOuterAngle;
        Vector3 targetScale = new Vector3(lightData.sphereScale, lightData.sphereScale, lightData.sphereScale);
        Vector3 targetOnLightBulbScale = new Vector3(lightData.onBulbScale, lightData.onBulbScale, lightData.onBulbScale);

        isLerping = true;
        float elapsedTime = 0f;
        while (elapsedTime < lerpDuration)
        {
            elapsedTime += Time.deltaTime;
            // Time is added before sampling, so the final pass has a ratio of at least 1, which
            // SmoothStep clamps to 1, and every property reaches its target.
            float lerpValue = elapsedTime / lerpDuration;

            // Apply SmoothStep interpolation
            lerpValue = Mathf.SmoothStep(0f, 1f, lerpValue);

            onBulb.transform.localScale = Vector3.Lerp(onLightBuldstartScale, targetOnLightBulbScale, lerpValue);
            pointLight.intensity = Mathf.Lerp(startIntensity, targetIntensity, lerpValue);
            pointLight.range = Mathf.Lerp(startRange, targetRange, lerpValue);
            
            lightSphere.transform.localScale = Vector3.Lerp(lightSphereStartScale, targetScale, lerpValue);

            spotLight.spotAngle = Mathf.Lerp(startOuterAngle, targetOuterAngle, lerpValue);
            // Inner and outer spot angles are set to the same value.
            spotLight.innerSpotAngle = Mathf.Lerp(startOuterAngle, targetOuterAngle, lerpValue);

            yield return null; // Wait for the next frame
        }
        
        // Repeats the last pass's values; onBulb scale and spot angles were already set to their
        // targets in that pass.
        pointLight.intensity = targetIntensity;
        pointLight.range = targetRange;       
        lightSphere.transform.localScale = targetScale;
        isLerping = false;
    }

    #region interface methods

    public void OnLightEnter()
    {
        AddLightSource();
        // Fired after the count changes and the tween starts.
        onLightAdded?.Invoke_Safe();
    }

    public void OnLightExit()
    {
        RemoveLightSource();
        onLightRemoved?.Invoke_Safe();
    }
    #endregion
}
