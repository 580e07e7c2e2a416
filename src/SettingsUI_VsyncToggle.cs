/*
 * Links the vsync and uncapped-FPS toggles. Turning vsync on also uncaps FPS, and turning the cap
 * on also turns vsync off, so these handlers never leave both the 60 cap and vsync on. After each
 * change both toggles are redrawn without firing events.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_VsyncToggle : MonoBehaviour
{
    public Toggle VsyncToggle;
    public Toggle FrameRateToggle;

    private void OnEnable()
    {
        UpdateToggles();
    }

    private void UpdateToggles()
    {
        VsyncToggle.SetIsOnWithoutNotify(GameSettings.Vsync);
        FrameRateToggle.SetIsOnWithoutNotify(GameSettings.GetIsFPSUnclamped());
    }

    public void SetVsync(bool isOn)
    {
        if (isOn)
        {
            GameSettings.EnableVsync();
            GameSettings.NoLimitFPS();
        }
        else
        {
            GameSettings.DisableVsync();
        }
        // The redraw shows the side effect on the other toggle.
        UpdateToggles();
    }

    public void SetUncappedFPS(bool isOn)
    {
        if (isOn)
        {
            GameSettings.NoLimitFPS();
        }
        else
        {
            GameSettings.LimitFPS();
            GameSettings.DisableVsync();
        }
        UpdateToggles();
    }
}
