using UnityEngine;

public class SpeedAdjustFromEvent : MonoBehaviour
{
    public float speedAdjustment; // The maximum speed when fully engaged
    private float currentSpeed; // Tracks the current speed value

    public string zoneName; // Defines the zone associated with this speed adjustment

    /// <summary>
    /// Registers the zone at 1, the neutral value, until UpdateValue sets it.
    /// </summary>
    public void ActivateMe()
    {
        PlayerSpeed.AddAdjuster(zoneName, 1f);
    }

    public void DeactivateMe()
    {
        PlayerSpeed.RemoveAdjuster(zoneName);
    }
    
    private void OnDestroy()
    {
        // The check keeps destroy from removing a zone that DeactivateMe already removed.
        if (PlayerSpeed.HasAdjuster(zoneName))
        {
            PlayerSpeed.RemoveAdjuster(zoneName);
        }
    }

    /// <summary>
    /// Values of 0 to 1 map linearly from 1 to speedAdjustment. With speedAdjustment 2, an input of
    /// 0.5 gives 1.5.
    /// </summary>
    public void UpdateValue(float val01)
    {
        // Clamp the value between 0-1 to ensure valid interpolation
        val01 = Mathf.Clamp01(val01);

        // Interpolate speed from default (1) to max (speedAdjustment)
        currentSpeed = Mathf.Lerp(1f, speedAdjustment, val01);

        // Apply the updated speed adjustment
        PlayerSpeed.SetAdjusterValue(zoneName, currentSpeed);
    }
}
