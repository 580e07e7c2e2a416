/*
 * Shows the stored dithering flag on a Toggle when enabled, without firing its event, and turns
 * the Bayer dither on or off on change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_DitheringToggle : MonoBehaviour
{
    private void OnEnable()
    {
        Toggle toggle = GetComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(GameSettings.Dithering);
    }

    public void Set(bool isOn)
    {
        if (isOn)
        {
            GameSettings.ActivateBayer();
        }
        else
        {
            GameSettings.DeactivateBayer();
        }
    }
}
