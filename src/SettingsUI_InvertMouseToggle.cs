/*
 * Shows the stored invert-Y flag on a Toggle when enabled, without firing its event, and stores
 * the new state on change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_InvertMouseToggle : MonoBehaviour
{
    private void OnEnable()
    {
        Toggle toggle = GetComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(GameSettings.InvertY);
    }

    public void Set(bool isOn)
    {
        if (isOn)
        {
            GameSettings.InvertMouse();
        }
        else
        {
            GameSettings.NormalMouse();
        }
    }
}
