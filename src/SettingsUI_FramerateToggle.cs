/*
 * Shows whether FPS is uncapped on a Toggle when enabled, without firing its event; on change, it
 * switches between the 60 cap and no cap.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_FramerateToggle : MonoBehaviour
{
    private Toggle toggle;
    private void OnEnable()
    {
        toggle = GetComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(GameSettings.GetIsFPSUnclamped());
    }

    public void Set(bool isOn)
    {
        if (isOn)
        {
            GameSettings.NoLimitFPS();
        }
        else
        {
            GameSettings.LimitFPS();
        }
    }
}
