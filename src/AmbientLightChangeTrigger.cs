/*
 * Box trigger that, when the Player enters, eases RenderSettings.ambientLight toward ambientColor
 * and/or eases the scene's first enabled directional light toward directionalLight's colour,
 * intensity and rotation. The Change methods snapshot the starting values, reset a timer and raise
 * a flag. Update then advances each timer and interpolates until the timer passes its duration.
 * ActivateOnce limits this to the first qualifying entry.
 */
using Unity.VisualScripting;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AmbientLightChangeTrigger : MonoBehaviour
{
    [SerializeField] private bool changeAmbientColor;
    [SerializeField] private Color ambientColor = Color.white;
    [SerializeField] private bool changeDirectionalLight;
    [SerializeField] private Light directionalLight;
    [SerializeField] private float ambientColorTransitionTime;
    [SerializeField] private float directionalLightTransitionTime;
    [SerializeField] private bool ActivateOnce;

    private Color initialAmbientColor;
    private Color targetAmbientColor;

    private Color initialDirectionalColor;
    private float initialDirectionalIntensity;
    private Quaternion initialDirectionalRot;

    private float ambientLightTransitionTimer;
    private bool isAmbientLightTransitioning;

    private float directionalLightTransitionTimer;
    private bool isDirectionalLightTransitioning;

    private bool enterActivated;
    
    /// <summary>
    /// This is the light that gets changed, found at Start; directionalLight only supplies the
    /// target values. It is null if no enabled directional light exists then.
    /// </summary>
    private Light mainDirLight;

    private void Start()
    {
        initialAmbientColor = RenderSettings.ambientLight;
        targetAmbientColor = ambientColor;
        
        // Forced to be a trigger so the player passes through and OnTriggerEnter fires.
        GetComponent<BoxCollider>().isTrigger = true;

        mainDirLight = FindEnabledDirectionalLight();
    }

    Light FindEnabledDirectionalLight()
    {
        // FindObjectsOfType skips inactive objects and has no set order, so with several enabled
        // directional lights the first one returned is used.
        foreach (var light in FindObjectsOfType<Light>())
            if (light.enabled && light.type == LightType.Directional)
                return light;
        return null;
    }

    private void Update()
    {
        if (isAmbientLightTransitioning)
        {
            // The timer is checked before it grows, so the last step can push t past 1, which
            // Color.Lerp clamps. The next frame snaps to the target and ends the transition.
            if (ambientLightTransitionTimer < ambientColorTransitionTime)
            { 
                ambientLightTransitionTimer += Time.deltaTime;
                RenderSettings.ambientLight = Color.Lerp(initialAmbientColor, targetAmbientColor, ambientLightTransitionTimer / ambientColorTransitionTime);
            }
            else
            {
                RenderSettings.ambientLight = targetAmbientColor;
                isAmbientLightTransitioning = false;
            }
        }

        if (isDirectionalLightTransitioning)
        {
            directionalLightTransitionTimer += Time.deltaTime;
            LerpDirectionalLight(directionalLightTransitionTimer / directionalLightTransitionTime);
            // All three Lerp calls clamp t, so the final frame lands exactly on the target values.
            isDirectionalLightTransitioning = directionalLightTransitionTimer < directionalLightTransitionTime;
        }
    }

    // Public methods to start transitions
    public void ChangeAmbientLightColor()
    {
        // A zero or negative time sets the colour at once, which also avoids dividing by zero in
        // Update.
        if (ambientColorTransitionTime <= 0)
        {
            RenderSettings.ambientLight = ambientColor;
            return;
        }
        
        // Starting from the current ambient colour lets a new change continue from wherever the
        // last one left off.
        initialAmbientColor = RenderSettings.ambientLight;
        targetAmbientColor = ambientColor;
        ambientLightTransitionTimer = 0f;
        isAmbientLightTransitioning = true;
    }

    /// <summary>
    /// Moves the scene's directional light from its current colour, intensity and rotation to
    /// directionalLight's, at once when the time is zero or negative.
    /// </summary>
    public void ChangeDirectionalLight()
    {
        initialDirectionalColor = mainDirLight.color;
        initialDirectionalIntensity = mainDirLight.intensity;
        initialDirectionalRot = mainDirLight.transform.rotation;
        directionalLightTransitionTimer = 0f;
        isDirectionalLightTransitioning = directionalLightTransitionTime > 0;
        if (!isDirectionalLightTransitioning)
            LerpDirectionalLight(1f);
    }

    void LerpDirectionalLight(float t)
    {
        mainDirLight.color = Color.Lerp(initialDirectionalColor, directionalLight.color, t);
        mainDirLight.intensity = Mathf.Lerp(initialDirectionalIntensity, directionalLight.intensity, t);
        mainDirLight.transform.rotation = Quaternion.Lerp(initialDirectionalRot, directionalLight.transform.rotation, t);
    }
    
    /// <summary>
    /// Only read by the next ChangeAmbientLightColor; a running transition keeps its captured
    /// target.
    /// </summary>
    public void SetAmbientColor(Color newColor)
    {
        ambientColor = newColor;
    }

    /// <summary>
    /// Affects the ambient transition only, not the directional one.
    /// </summary>
    public void SetTransitionTime(float newTransitionTime)
    {
        ambientColorTransitionTime = newTransitionTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        // While an ambient transition runs, entries are ignored entirely, including directional
        // changes and the ActivateOnce flag.
        if (isAmbientLightTransitioning) return;
        
        if (other.gameObject.CompareTag("Player"))
        {
            Debug.Log("Player Entered Generic trigger: " + transform.name, this);

            if (ActivateOnce)
            {
                if (enterActivated) return;

                enterActivated = true;
            }

            if (changeAmbientColor)
                ChangeAmbientLightColor();
            if (changeDirectionalLight)
                ChangeDirectionalLight();
        }
    }
}
