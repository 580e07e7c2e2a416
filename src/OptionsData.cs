/*
 * Serializable bag of player settings stored as JSON in PlayerPrefs under OPTIONS_KEY. LoadData
 * parses it with JsonUtility and falls back to GetDefaultSettings when nothing is stored, the
 * result is null, or parsing throws. SaveData writes and flushes the JSON and then raises
 * OnOptionsUpdated so listeners can reapply settings. ResetData is SaveData called with fresh
 * defaults.
 */
using UnityEngine;

[System.Serializable]
public class OptionsData
{
    public const string OPTIONS_KEY = "OptionsDataKey";

    public bool fullscreen;
    public bool fixedAspect;
    public bool displayMode;
    public int resolutionIndex;

    public int languageIndex;

    public bool screenShake;
    public bool dithering;

    public int maxFPS;
    public bool Vsync;

    //Sound
    public float gameVolume;
    public float musicVolume;
    public float sfxVolume;
    public float ambVolume;

    //control
    public bool invertY;
    public float mouseSens;

    public int fieldOfView;

    public int control_forward;
    public int control_backwards;
    public int control_left;
    public int control_right;
    public int control_crouch;
    public int control_Interact;

    public int control_Interact2;

    public int control_jump;

    /// <summary>
    /// Raised after every SaveData call, including ResetData, once PlayerPrefs has been flushed.
    /// </summary>
    public static event System.Action OnOptionsUpdated;

    /// <summary>
    /// Parameter order differs from field order in places (dithering comes before languageIndex and
    /// screenShake), so positional callers such as GetDefaultSettings must follow this signature.
    /// </summary>
    public OptionsData(bool fullscreen, bool fixedAspect, bool displayMode, int resolutionIndex, bool dithering, int languageIndex, bool screenShake, int maxFPS, bool Vsync, float gameVolume, float musicVolume, float sfxVolume, float ambVolume, bool invertY, float mouseSens, int fieldOfView, int control_forward, int control_backwards, int control_left, int control_right, int control_crouch, int control_Interact, int control_Interact2, int control_jump)
    {
        this.fullscreen = fullscreen;
        this.fixedAspect = fixedAspect;
        this.displayMode = displayMode;
        this.resolutionIndex = resolutionIndex;
        this.dithering = dithering;
        this.languageIndex = languageIndex;
        this.screenShake = screenShake;
        this.maxFPS = maxFPS;
        this.Vsync = Vsync;
        this.gameVolume = gameVolume;
        this.musicVolume = musicVolume;
        this.sfxVolume = sfxVolume;
        this.ambVolume = ambVolume;
        this.invertY = invertY;
        this.mouseSens = mouseSens;
        this.fieldOfView = fieldOfView;
        this.control_forward = control_forward;
        this.control_backwards = control_backwards;
        this.control_left = control_left;
        this.control_right = control_right;
        this.control_crouch = control_crouch;
        this.control_Interact = control_Interact;
        this.control_Interact2 = control_Interact2;
        this.control_jump = control_jump;
    }

    /// <summary>
    /// Each call builds a new object, so callers can change the result without affecting other
    /// holders of defaults.
    /// </summary>
    public static OptionsData GetDefaultSettings()
    {
        // Defaults: fullscreen, fixed aspect, dithering and screen shake on, displayMode, Vsync
        // and invertY off, English, a 60 FPS cap, all volumes and sensitivity at 1, and a field
        // of view of 60.
        return new OptionsData(true, true, false, 0, true, (int)Localization.Languages.English, true, 60, false, 1, 1, 1, 1, false, 1, 60, 119, 115, 97, 100, 306, 323, 324, 32);
    }

    public static OptionsData LoadData()
    {
        // An absent key reads as an empty string, which selects the defaults.
        string optionsJson = PlayerPrefs.GetString(OPTIONS_KEY, "");

        if (string.IsNullOrEmpty(optionsJson))
        {
            return GetDefaultSettings();
        }

        try
        {
            // JsonUtility fills only the fields present in the JSON, so a stored string that lacks
            // some fields leaves them at 0 or false rather than at their default settings.
            OptionsData data = JsonUtility.FromJson<OptionsData>(optionsJson);

            if (data == null)
            {
                return GetDefaultSettings();
            }

            Debug.Log("Loaded " + optionsJson);
            return data;
        }
        catch
        {
            // Any exception from parsing is swallowed and the defaults are returned instead.
            return GetDefaultSettings();
        }
    }

    public static void SaveData(OptionsData data)
    {
        string optionsJson = JsonUtility.ToJson(data);

        Debug.Log("Saving " + optionsJson);

        PlayerPrefs.SetString(OPTIONS_KEY, optionsJson);
        // PlayerPrefs.Save writes to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();

        // The null check skips the call when nothing has subscribed.
        if(OnOptionsUpdated != null)
        {
            OnOptionsUpdated();
        }
    }

    public static void ResetData()
    {
        SaveData(GetDefaultSettings());
    }
}
