/*
 * Each frame, when sineIntensity is set, sets the light's intensity to baseIntensity plus
 * sin(time) scaled by sineSpeed.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightFlicker : MonoBehaviour
{
    private Light L;
    [SerializeField] private float baseIntensity;
    [SerializeField] private float sineSpeed;
    [SerializeField] private bool sineIntensity;
    [SerializeField] private bool randomFlicker;

    void Start()
    {
        L = GetComponent<Light>();
    }

    void Update()
    {
        if (sineIntensity)
        {
            // Swings between baseIntensity ± sineSpeed with a period of 2π seconds.
            L.intensity = baseIntensity + Mathf.Sin(Time.time) * sineSpeed;
        }
    }
}
