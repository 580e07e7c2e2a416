/*
 * Wraps the GameSettings reset, reload and delete calls for use from the Inspector. None of these
 * re-applies values to the engine.
 */
using UnityEngine;

public class SettingsUI_ResetSettings : MonoBehaviour
{
    public void ResetSettings()
    {
        GameSettings.ResetToDefaults();
    }

    public void ReloadSettings()
    {
        GameSettings.ReloadSettings();
    }

    public void DeleteSettings()
    {
        GameSettings.DeleteSettings();
    }
}
