/*
 * Supplies a camera sensitivity multiplier to MainCameraMover. The multiplier is registered while
 * the component is enabled and removed on disable or destroy. SetStrength records the latest
 * look-at percentage and how much it changed since the previous call. GetStrength returns 1 unless
 * the percentage is above lowestVal and falling; in that case it returns the profile curve's
 * value.
 */
using FMODUnity;
using UnityEngine;

public class Mesmerize : MonoBehaviour
{
    public float percentage;
    public AnimationCurve profile;
    float Strength 
    {
        get 
        {
            // Maps percentage from the range lowestVal..1 onto 0..1 before sampling the curve;
            // with lowestVal 0.6, a percentage of 0.8 samples the curve at 0.5.
            return profile.Evaluate(Mathf.InverseLerp(lowestVal , 1 , percentage));
        }
    }
    private float lowestVal;
    
    public float delta;
    public float latestVal;
    public bool IsInEffect => percentage > lowestVal;
    
    void Start()
    {
        // OnEnable has usually added it already; added here only when the camera was not there yet.
        if (!MainCameraMover.instance.HasSensitivityModifier(GetStrength))
            MainCameraMover.instance.AddSensitivityModifier(GetStrength);
        // Until this runs, lowestVal is 0, so any positive percentage counts as in effect.
        lowestVal = 0.6f;
    }

    public void SetStrength(float lookAtPercentage)
    {
        percentage = lookAtPercentage;

        // A negative delta means the percentage dropped since the last call, which is the only
        // case where GetStrength uses the curve.
        delta = percentage - latestVal;
        latestVal = percentage;
    }
    
    public float GetStrength()
    {
        if (!IsInEffect) { return 1; }
        if (delta >= 0) { return 1; }

        return Strength;
    }

    private void OnDestroy()
    {
        MainCameraMover.instance?.RemoveSensitivityModifier(GetStrength);
    }
    private void OnDisable()
    {
        MainCameraMover.instance?.RemoveSensitivityModifier(GetStrength);
    }
    private void OnEnable()
    {
        if (MainCameraMover.instance?.HasSensitivityModifier(GetStrength) == false)
        {
            MainCameraMover.instance?.AddSensitivityModifier(GetStrength);
        }
    }
}
