/*
 * Keeps an options screen and an OptionsData record in step. OpenOptions reads the cached
 * settings, substitutes defaults when none are returned, copies them into toggles, sliders and key
 * buttons, and swaps the previous menu for the options panel. Each UI change goes through
 * UpdateOptions, which edits currentData and saves at once. CloseOptions saves again and asks
 * InGameMenuManager to apply the settings, while hiding the panel is left to callers such as
 * OptionsKiller.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionsController : MonoBehaviour
{
    [Header("Options Data")]
    public OptionsData currentData; //is null on start, loads on options

    /// <summary>
    /// Holds the key code passed to UpdateKeyBindings until UpdateOptions copies it into the
    /// matching control field.
    /// </summary>
    private int intValue;

    [SerializeField]
    private AudioMixerGroup audioMixerGroup;
    [SerializeField]
    private GameObject prevMenu;
    [SerializeField]
    private GameObject optionsmenu;
    [SerializeField]
    private Toggle fullscreenToggle;
    [SerializeField]
    private Toggle forceAspectToggle;
    [SerializeField]
    private Toggle invertYToggle;

    [SerializeField]
    private Slider AudioVolume;
    [SerializeField]
    private TextMeshProUGUI AudioVolumeText;

    [SerializeField]
    private Slider Sensitivity;
    [SerializeField]
    private TextMeshProUGUI SensitivityText;

    [SerializeField]
    private KeyButton control_forward;
    [SerializeField]
    private KeyButton control_backwards;
    [SerializeField]
    private KeyButton control_left;
    [SerializeField]
    private KeyButton control_right;
    [SerializeField]
    private KeyButton control_crouch;
    [SerializeField]
    private KeyButton control_Interact;
    [SerializeField]
    private KeyButton control_jump;

    private void Start()
    {
        // Both sliders refresh both labels; the stored values change only through UpdateOptions.
        AudioVolume.onValueChanged.AddListener(delegate {
            UpdateSlider();
        }
        );

       

        Sensitivity.onValueChanged.AddListener(delegate
        {
            UpdateSlider();
        }
        );

    }


   

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {

            // Escape saves and reapplies only while the panel is open; CloseOptions itself leaves
            // the panel active.
            if (optionsmenu.activeSelf)
                CloseOptions();
        }
    }

    public OptionsData LoadGameData()
    {
        return GameSettings.optionsData;
    }

    public void SaveOptionsData(OptionsData data)
    {
        OptionsData.SaveData(data);
    }



    public void CheckDefaultOptions()
    {
       // Runs after LoadGameData, so defaults are written only when no cached settings came back;
       // they are then read back through LoadGameData rather than kept directly.
       if(currentData == null)//if null, didnt load options, load default option
        {
            currentData = OptionsData.GetDefaultSettings();
            SaveOptionsData(currentData);
            currentData = LoadGameData();
            //save and load to currentdata.
        }
    }


    public void OpenOptions()
    {
        currentData = LoadGameData();

        CheckDefaultOptions();

        fullscreenToggle.isOn   = currentData.fullscreen;
        forceAspectToggle.isOn  = currentData.fixedAspect;
        invertYToggle.isOn      = currentData.invertY;

        AudioVolume.value       = currentData.gameVolume;
        // Sensitivity is stored as a multiplier and shown on the slider times 100, so 0.5 becomes
        // 50.
        Sensitivity.value       = currentData.mouseSens*100;
        SettingButtons(currentData);

       
       
        optionsmenu.SetActive(true);
        prevMenu?.SetActive(false);
    }

    private void SettingButtons(OptionsData currentData)
    {

        control_forward.SetButton(currentData.control_forward);
        control_backwards.SetButton(currentData.control_backwards);
        control_left.SetButton(currentData.control_left);
        control_right.SetButton(currentData.control_right);
        control_crouch.SetButton(currentData.control_crouch);
        control_jump.SetButton(currentData.control_jump);
        control_Interact.SetButton(currentData.control_Interact);
    }

    public void CloseOptions()
    {
        SaveOptionsData(currentData);
        InGameMenuManager.Instance.LoadSettings();
    }

    public void UpdateSlider()
    {
        // Update slider text
        AudioVolumeText.text = ((int)AudioVolume.value).ToString();
        // Volume is truncated for its label, so 73.6 shows "73"; a sensitivity slider at 50 shows
        // "x0.5".
        SensitivityText.text = "x"+((Sensitivity.value / 100)).ToString();
    }



    public void ResetOptions()
    {
        // Writes the defaults into both the cached GameSettings copy and currentData, and resets
        // the InputManager bindings alongside.
        currentData = GameSettings.optionsData = OptionsData.GetDefaultSettings();
        InputManager.Instance.ResetToDefaults();
        SaveOptionsData(currentData);
        // The defaults replace the cached options first, so reopening shows what was just saved.
        OpenOptions();

    }

    public void UpdateOptions(string optionType)
    {
        switch (optionType)
        {
            case "fullscreen":
                // Boolean options flip the stored value instead of reading the toggle, so each
                // toggle event must fire once per click to stay in step with the UI.
                currentData.fullscreen = !currentData.fullscreen;
                break;

            case "fixedAspect":
                currentData.fixedAspect = !currentData.fixedAspect;
                break;

            case "volume":
                // Volume is pushed to the FMOD master bus at once, not only on close.
                currentData.gameVolume = AudioVolume.value;
                AudioManager.SetFMODVolume(currentData.gameVolume, FMODBusTypes.Master);
                UpdateSlider();
                break;

            case "invertY":
                currentData.invertY = !currentData.invertY;
                break;

            case "mouseSens":
                currentData.mouseSens = Sensitivity.value / 100f;
                UpdateSlider();
                break;

            // Key cases take whatever intValue last held, so they are meant to arrive through
            // UpdateKeyBindings.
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
            // Unrecognised names still fall through to the save below.
            default:
                Debug.LogWarning("Option type not recognized: " + optionType);
                break;
        }

        Debug.Log($"Updated {optionType}");

        SaveOptionsData(currentData);
    }

    public void UpdateKeyBindings(string keytype, int key)
    {
        // Stored first because UpdateOptions reads intValue for the key cases.
        intValue=key;
        // Before UpdateOptions, whose save flushes PlayerPrefs.
        InputManager.Instance.RebindKey(keytype, key);
        UpdateOptions(keytype);
    }


    public void UpdateAudioVolume()
    {
        AudioManager.UpdateAudioVolume();
    }
}
