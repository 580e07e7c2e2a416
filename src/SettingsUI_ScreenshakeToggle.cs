/*
 * Shows the stored screenshake flag on a Toggle when enabled and stores the new state on change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_ScreenshakeToggle : MonoBehaviour
{

    private void OnEnable()
    {
        Toggle toggle = GetComponent<Toggle>();
        // Assigning isOn directly fires onValueChanged when the value differs, so a wired Set call
        // re-stores the same flag.
        toggle.isOn = GameSettings.ScreenShake;
    }

    public void Set(bool isOn)
    {
        if (isOn)
        {
            GameSettings.EnableScreenshake();
        }
        else
        {
            GameSettings.DisableScreenshake();
        }
    }
}
