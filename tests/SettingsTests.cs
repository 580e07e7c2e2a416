/*
 * Play-mode tests for the settings and menu screens: vsync, language, the options menu with key
 * rebinding, brightness and the pause menu. Helpers build each panel the way the scene wires it,
 * on an inactive object that is activated last. The tests change values through the UI controls,
 * then check GameSettings, QualitySettings, materials or the player's response. Several tests
 * follow a value through SaveSettings or PlayerPrefs.Reload to check that it survives a restart.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    // The vsync settings panel as the scene wires it: each toggle calls its SettingsUI_VsyncToggle method.
    static Toggle VsyncPanel()
    {
        var go = new GameObject("VsyncPanel");
        go.SetActive(false);
        var panel = go.AddComponent<SettingsUI_VsyncToggle>();
        panel.VsyncToggle = Make<Toggle>("Vsync");
        panel.FrameRateToggle = Make<Toggle>("Uncapped");
        // The listeners are added here because setting Toggle.isOn fires onValueChanged, and that
        // is how the tests drive the panel.
        panel.VsyncToggle.onValueChanged.AddListener(panel.SetVsync);
        panel.FrameRateToggle.onValueChanged.AddListener(panel.SetUncappedFPS);
        go.SetActive(true);
        return panel.VsyncToggle;
    }

    [Fact]
    public void VsyncToggleSetsVsyncAndTheChoiceSurvivesASaveAndReload()
    {
        // Settings are reloaded first, so the test starts from stored values rather than what is
        // in memory.
        GameSettings.ReloadSettings();
        var vsync = VsyncPanel();
        vsync.isOn = true;
        Assert.Equal(1, QualitySettings.vSyncCount);
        vsync.isOn = false;
        Assert.Equal(0, QualitySettings.vSyncCount);

        vsync.isOn = true;
        // Vsync is saved on, then the live vSyncCount is cleared too. Only loading from
        // PlayerPrefs can bring the 1 back, and a fresh panel must then show the toggle on.
        Make<SettingUI_SaveOptions>("Save").SaveData();
        GameSettings.optionsData.Vsync = false; // what is in memory is dropped by the reload
        QualitySettings.vSyncCount = 0;
        PlayerPrefs.Reload();
        Make<SettingsUI_LoadSettings>("Load").LoadSettings();
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.True(VsyncPanel().isOn);
    }

    [Fact]
    public void LanguageDropdownListsEnglishFirstAndSelectsTheChosenLanguage()
    {
        LocalizationTests.StartGame();
        var go = new GameObject("Language");
        go.SetActive(false);
        var dropdown = go.AddComponent<TMP_Dropdown>();
        var languages = go.AddComponent<SettingsUI_LanguageDropdown>();
        dropdown.onValueChanged.AddListener(languages.OnLanguageSelect);
        go.SetActive(true);

        // The dropdown lists 16 languages with English at index 0 and starts there. Picking index
        // 1 must select Japanese in both GameSettings and Localization.
        Assert.Equal("English", dropdown.options[0].text);
        Assert.Equal(16, dropdown.options.Count);
        Assert.Equal(0, dropdown.value);
        Assert.Equal(Localization.Languages.English, Localization.Language);

        dropdown.value = 1;
        Assert.Equal(Localization.Languages.Japanese, GameSettings.GetLanguage());
        Assert.Equal(Localization.Languages.Japanese, Localization.Language);

        var navigation = go.AddComponent<DropdownNavigationObject>();
        // The sequence opens the list, presses down, releases, presses down again and confirms.
        // From index 1, the two separate down presses land on index 3.
        navigation.OnConfirm();
        navigation.HandleFocusedInput(new Vector2(0, -1), false);
        navigation.HandleFocusedInput(Vector2.zero, false);
        navigation.HandleFocusedInput(new Vector2(0, -1), false);
        navigation.OnConfirm();
        Assert.Equal(3, dropdown.value);
    }

    // The options screen as the scene wires it: its key buttons report to it.
    static OptionsController OptionsMenu()
    {
        GameSettings.ReloadSettings();
        var go = new GameObject("Options");
        go.SetActive(false);
        var options = go.AddComponent<OptionsController>();
        // Each toggle, slider and key button is created and assigned to the field of the same
        // name. Key buttons also get their own text, a buttonType equal to that name and a link
        // back to the options controller.
        foreach (var field in new[] { "fullscreenToggle", "forceAspectToggle", "invertYToggle" }) Set(options, field, Make<Toggle>(field));
        Set(options, "AudioVolume", Make<Slider>("Volume"));
        Set(options, "Sensitivity", Make<Slider>("Sensitivity"));
        foreach (var field in new[] { "control_forward", "control_backwards", "control_left", "control_right", "control_crouch", "control_Interact", "control_jump" })
        {
            var key = Make<KeyButton>(field);
            Set(key, "keyText", Make<TextMeshProUGUI>(field + "Text"));
            Set(key, "buttonType", field);
            Set(key, "optionsController", options);
            Set(options, field, key);
        }
        Set(options, "optionsmenu", new GameObject("OptionsMenu"));
        go.SetActive(true);
        return options;
    }

    [Fact]
    public void ResetOptionsShowsAndKeepsTheDefaults()
    {
        var options = OptionsMenu();
        var invertY = Get<Toggle>(options, "invertYToggle");

        // InvertY is saved as true, so opening the options must show it. ResetOptions must clear
        // both the toggle and the setting, and the cleared value must still hold after a reload.
        GameSettings.InvertY = true;
        GameSettings.SaveSettings();
        options.OpenOptions();
        Assert.True(invertY.isOn);

        options.ResetOptions();
        Assert.False(invertY.isOn);
        Assert.False(GameSettings.IsMouseInverted());
        GameSettings.ReloadSettings();
        Assert.False(GameSettings.IsMouseInverted());
    }

    // Whether a one-frame press of the key lifts the player off the floor (it lands again before this returns).
    static bool Jumps(PlayerController player, KeyCode key)
    {
        float groundY = player.transform.position.y;
        Input.PressKey(key);
        EngineLoop.Step();
        Input.ReleaseKey(key);
        EngineLoop.Run(0.2f);
        // Rising more than 0.5 m within 0.2 s counts as a jump.
        bool rose = player.transform.position.y > groundY + 0.5f;
        EngineLoop.Run(1.5f);
        return rose;
    }

    [Fact]
    public void JumpReboundToJInTheOptionsJumpsOnJAfterARestartUntilTheOptionsReset()
    {
        var player = PlayerRig.Build();
        var options = OptionsMenu();
        options.OpenOptions();
        // ListenToKey followed by a one-frame J press rebinds jump to J, as the checks after it
        // show.
        Get<KeyButton>(options, "control_jump").ListenToKey();
        Input.PressKey(KeyCode.J);
        EngineLoop.Step();
        Input.ReleaseKey(KeyCode.J);
        Assert.False(Jumps(player, KeyCode.Space));
        Assert.True(Jumps(player, KeyCode.J));

        // Reset and PlayerPrefs.Reload make the restart, and the new player must still jump on J
        // and not on Space.
        EngineLoop.Reset();
        PlayerPrefs.Reload();
        player = PlayerRig.Build();
        Assert.False(Jumps(player, KeyCode.Space));
        Assert.True(Jumps(player, KeyCode.J));

        // ResetOptions on a fresh options menu brings Space back and drops J.
        OptionsMenu().ResetOptions();
        Assert.True(Jumps(player, KeyCode.Space));
        Assert.False(Jumps(player, KeyCode.J));
    }

    [Fact]
    public void OptionsMenuAppliesBrightnessVolumeAndMouseSpeed()
    {
        FirstScene.Build();
        GameSettings.ReloadSettings();
        var menu = Make<OptionsMenuManager>("OptionsMenu");
        var cameraMat = new Material(Shader.Find("Standard"));
        Set(menu, "cameraMat", cameraMat);

        // Brightness 500 gives a _Brightness of 4. Volume and sensitivity are percentages, so 50
        // gives 0.5 and 30 gives 0.3.
        menu.ChangeBrightness(500);
        Assert.Equal(4f, cameraMat.GetFloat("_Brightness"));
        menu.ChangeSoundVolume(50);
        Assert.Equal(0.5f, GameSettings.GetMasterVolume());
        menu.ChangeMouseSpeed(30);
        Assert.Equal(0.3f, GameSettings.GetMouseSensitivity(), 4);
    }

    [Fact]
    public void ChosenBrightnessIsRestoredOnTheNextStart()
    {
        var slider = Make<Slider>("Brightness");
        var select = Make<SelectBrightness>("SelectBrightness");
        var material = new Material(Shader.Find("Standard"));
        Set(select, "slider", slider);
        Set(select, "cameraMat", material);
        EngineLoop.Step();
        // Moving the slider to 1 must push _Brightness above 1. A separate
        // CameraBrightnessController with a new material must pick up the same value after one
        // step.
        slider.value = 1f;
        float chosen = material.GetFloat("_Brightness");
        Assert.True(chosen > 1f);

        var restored = new Material(Shader.Find("Standard"));
        Set(Make<CameraBrightnessController>("Camera"), "cameraMat", restored);
        EngineLoop.Step();
        Assert.Equal(chosen, restored.GetFloat("_Brightness"));
    }

    [Fact]
    public void PauseMenuExitAsksForConfirmationAndCancelHidesIt()
    {
        var go = new GameObject("PauseMenu");
        go.SetActive(false);
        var menu = go.AddComponent<InGameMenuManager>();
        var confirmation = new GameObject("Confirmation");
        confirmation.SetActive(false);
        Set(menu, "confirmationPanel", confirmation);
        go.SetActive(true);

        // Exit only opens the confirmation panel, and cancel closes it again.
        menu.ExitButtonClicked();
        Assert.True(confirmation.activeSelf);
        menu.CancelButtonClicked();
        Assert.False(confirmation.activeSelf);
    }
}
