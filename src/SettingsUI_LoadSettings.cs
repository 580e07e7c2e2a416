/*
 * Reloads the options from storage and pushes volumes, frame rate, vsync and dithering to the
 * engine. If an "OptionsData" PlayerPrefs key exists, it is deleted and defaults are saved first.
 */
using UnityEngine;

public class SettingsUI_LoadSettings : MonoBehaviour
{

    public void LoadSettings()
    {
        if (PlayerPrefs.HasKey("OptionsData"))
        {
            PlayerPrefs.DeleteKey("OptionsData");
            GameSettings.ResetToDefaults();
        }
        // The reload must come before the apply calls so that they read the freshly loaded values.
        GameSettings.ReloadSettings();
        GameSettings.ApplyAllVolumes();
        GameSettings.UpdateFps();
        GameSettings.UpdateVsync();
        GameSettings.UpdateBayer();
    }
}
