/*
 * Runs the main menu's options screen. It keeps one OptionsData, currentData, taken from
 * GameSettings.optionsData, copies it into the toggles, sliders and key buttons when the screen
 * opens, and writes each UI change back into it. After every change it saves through
 * OptionsData.SaveData. Start also switches short-demo mode, setting or deleting a PlayerPrefs
 * flag and showing or hiding the trailer showcase. Key rebinding goes through UpdateKeyBindings,
 * which stores the key in intValue before UpdateOptions reads it.
 */
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using TMPro;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine;

public class MainMenuOptions : MonoBehaviour
{
    public OptionsData currentData;
    /// <summary>
    /// Holds the key code of the latest rebind; UpdateOptions copies it into whichever control
    /// field it is asked to update.
    /// </summary>
    int intValue;

    [SerializeField] AudioMixerGroup audioMixerGroup;
    [SerializeField] GameObject realmenu;
    [SerializeField] GameObject optionsmenu;

    [SerializeField] Toggle fullscreenToggle;
    [SerializeField] Toggle forceAspectToggle;
    [SerializeField] Toggle invertYToggle;
    [SerializeField] Slider AudioVolume;
    [SerializeField] TextMeshProUGUI AudioVolumeText;
    [SerializeField] Slider Sensitivity;
    [SerializeField] TextMeshProUGUI SensitivityText;
    [SerializeField] KeyButton control_forward;
    [SerializeField] KeyButton control_backwards;
    [SerializeField] KeyButton control_left;
    [SerializeField] KeyButton control_right;
    [SerializeField] KeyButton control_crouch;
    [SerializeField] KeyButton control_Interact;
    [SerializeField] KeyButton control_jump;

    [Header("Short demo")]
    [SerializeField] bool enableShortDemo = false;
    [SerializeField] bool loadWorld = false;
    [SerializeField] SpawnZone shortDemoSpawn;
    [HideIf("loadWorld")][Scene][SerializeField] int shortDemoScene;
    [ShowIf("loadWorld")][SerializeField] List<SpecificWorld> worlds;

    public void SaveOptionsData(OptionsData data)
    {
        OptionsData.SaveData(data);
    }

    public OptionsData LoadGameData()
    {
        return GameSettings.optionsData;
    }

	private void Start()
	{
        //Resetting cursor if come from now gone pause menu
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // FindObjectOfType skips inactive objects, so the showcase is found only when it is active
        // at scene start.
        EventTrailerShowcase eventTrailerShowcase = FindObjectOfType<EventTrailerShowcase>();

		// The eventdemoactive key is present with value 1 in short-demo mode and removed
		// otherwise, so a previous demo run does not leave it set.
		if (enableShortDemo)
        {
            EventAnalytics.ResetData();
            PlayerPrefs.SetInt("eventdemoactive", 1);

            if(eventTrailerShowcase != null)
            {
				eventTrailerShowcase.gameObject.SetActive(true);
			}
		}
        else
        {
			PlayerPrefs.DeleteKey("eventdemoactive");

			if (eventTrailerShowcase != null)
			{
				eventTrailerShowcase.gameObject.SetActive(false);
			}
		}

		// Volume is applied before the null check below, so it runs even when no options data
		// exists yet.
		currentData = LoadGameData();
        UpdateAudioVolume();
        CheckDefaultOptions();
    }

    public void CheckDefaultOptions()
    {
        // When GameSettings has no data, defaults are saved and GameSettings.optionsData is read
        // again, rather than the defaults being kept directly.
        if(currentData == null)
        {
            currentData = OptionsData.GetDefaultSettings();
            SaveOptionsData(currentData);
            currentData = LoadGameData();
        }
    }

    public void OpenDiscord()
    {
        Application.OpenURL("https://discord.gg/example-invite");
    }
    public void SteamWishlist()
    {
        Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/Bridezo/#game_area_purchase");
    }

    public void CloseOptions()
    {
        SaveOptionsData(currentData);
        // The save happens immediately, while the menu swap waits one second. Invoke finds
        // DisableOptionsMenu by its name string, so renaming that method breaks closing.
        Invoke("DisableOptionsMenu", 1);
    }

    void DisableOptionsMenu()
    {
        optionsmenu.SetActive(false);
        realmenu.SetActive(true);
    }

    public void OpenOptions()
    {
        // Reloading first replaces currentData with whatever GameSettings holds now, and falls
        // back to defaults if that is null.
        currentData = LoadGameData();
        CheckDefaultOptions();

        // Setting isOn can fire the toggle's change event. UpdateOptions flips these flags instead
        // of reading the toggle, so each flag is inverted here so that such a handler would flip
        // it back to the loaded value.
        if(fullscreenToggle.isOn != currentData.fullscreen)
        {
            fullscreenToggle.isOn = currentData.fullscreen;
            currentData.fullscreen = !currentData.fullscreen;
        }
        if(forceAspectToggle.isOn != currentData.fixedAspect)
        {
            forceAspectToggle.isOn = currentData.fixedAspect;
            currentData.fixedAspect = !currentData.fixedAspect;
        }
        if(invertYToggle.isOn != currentData.invertY)
        {
            invertYToggle.isOn = currentData.invertY;
            currentData.invertY = !currentData.invertY;
        }

        AudioVolume.value = currentData.gameVolume;
        // The slider works in hundredths: a sensitivity of 1 shows as 100 on the slider and as x1
        // in the label.
        Sensitivity.value = currentData.mouseSens * 100;

        control_forward.SetButton(currentData.control_forward);
        control_backwards.SetButton(currentData.control_backwards);
        control_left.SetButton(currentData.control_left);
        control_right.SetButton(currentData.control_right);
        control_crouch.SetButton(currentData.control_crouch);
        control_jump.SetButton(currentData.control_jump);
        control_Interact.SetButton(currentData.control_Interact);

        // Saving here writes back the data as it stands after any toggle handlers have run.
        SaveOptionsData(currentData);
    }

    public void ResetOptions()
    {
        // GameSettings.optionsData and currentData both point at the same fresh defaults, and
        // input bindings are reset too, before OpenOptions redraws the widgets from them.
        currentData = GameSettings.optionsData = OptionsData.GetDefaultSettings();
        InputManager.Instance.ResetToDefaults();
        SaveOptionsData(currentData);
        OpenOptions();
    }

    public void ResetSaveData()
    {
        // Save deletion is blocked in short-demo mode.
        if(enableShortDemo) return;

        SaveManager.DeleteSave();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && optionsmenu.activeSelf)
        {
            CloseOptions();
        }
    }

    public void UpdateSlider()
    {
        // Volume is shown as a truncated whole number, and sensitivity as a multiplier; for
        // example, slider 150 gives x1.5.
        AudioVolumeText.text = ((int)AudioVolume.value).ToString();
        SensitivityText.text = "x" + (Sensitivity.value / 100).ToString();
    }

    /// <summary>
    /// optionType must match a case label exactly, including letter case. An unknown name logs a
    /// warning, but currentData is still saved. The three bool options flip rather than read their
    /// widget, so each call must match one real toggle change.
    /// </summary>
    public void UpdateOptions(string optionType)
    {
        switch (optionType)
        {
            case "fullscreen":
                currentData.fullscreen = !currentData.fullscreen;
                break;

            case "fixedAspect":
                currentData.fixedAspect = !currentData.fixedAspect;
                break;

            case "volume":
                currentData.gameVolume = AudioVolume.value;
                // The new volume is pushed to the FMOD master bus at once, not only when the data
                // is saved.
                AudioManager.SetFMODVolume(currentData.gameVolume, FMODBusTypes.Master);
                UpdateSlider();
                break;

            case "invertY":
                currentData.invertY = !currentData.invertY;
                break;

            case "mouseSens":
                currentData.mouseSens = Sensitivity.value / 100;
                UpdateSlider();
                break;

            // The control cases store intValue, so they must be reached through UpdateKeyBindings;
            // a direct call stores the key from the previous rebind.
            case "control_forward":
                currentData.control_forward = intValue;
                break;

            case "control_backwards":
                currentData.control_backwards = intValue;
                break;

            case "control_left":
                currentData.control_left = intValue;
                break;

            case "control_right":
                currentData.control_right = intValue;
                break;

            case "control_crouch":
                currentData.control_crouch = intValue;
                break;

            case "control_Interact":
                currentData.control_Interact = intValue;
                break;

            case "control_jump":
                currentData.control_jump = intValue;
                break;

            case "control_Interact2":
                currentData.control_Interact2 = intValue;
                break;


            default:
                Debug.LogWarning("Option type not recognized: " + optionType);
                break;
        }

        Debug.Log("Updated " + optionType);

        SaveOptionsData(currentData);
    }

    public void UpdateKeyBindings(string keytype, int key)
    {
        intValue = key;
        // Before UpdateOptions, whose save flushes PlayerPrefs.
        InputManager.Instance.RebindKey(keytype, key);
        UpdateOptions(keytype);
    }

    public void UpdateAudioVolume()
    {
        AudioManager.UpdateAudioVolume();
    }
}
