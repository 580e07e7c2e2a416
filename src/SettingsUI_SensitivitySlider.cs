/*
 * Shows the stored mouse sensitivity on a Slider when enabled and stores each new slider value
 * unclamped.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_SensitivitySlider : MonoBehaviour
{
    private void OnEnable()
    {
        Slider mySlider = GetComponent<Slider>();
        mySlider.value = GameSettings.MouseSensitivity;
    }

    /// <summary>
    /// Subsribed event in inspector
    /// </summary>
    /// <param name="value"></param>
    public void OnValueChanged(float value)
    {
        GameSettings.SetMouseSensitivity(value);
    }
}
