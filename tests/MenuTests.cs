/*
 * Drives the in-game menu with simulated key presses and engine steps, and checks every effect of
 * pausing together: the time scale, the FMOD master bus, a playing AudioSource, the cursor, the
 * menu panel, PlayerData flags and button highlighting. The first test wires a hand-built panel
 * and button into InGameMenuManager. The second starts from Program.Start and mixes the held-mouse
 * hand menu with pausing.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void EscapePausesTheGameAndEscapeAgainResumesIt()
    {
        FirstScene.Build();
        var menu = InGameMenuManager.Instance;
        var panel = new GameObject("MenuPanel");
        panel.SetActive(false);
        var button = new GameObject("Continue").AddComponent<MenuButton>();
        int highlighted = 0;
        // A PointerEnter entry on the button counts highlights; opening the menu is expected to
        // fire it exactly once.
        var enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        enter.callback.AddListener(_ => highlighted++);
        button.triggers.Add(enter);
        Set(menu, "menuPanel", panel);
        Set(menu, "buttons", new[] { button });
        var music = new GameObject("Music").AddComponent<AudioSource>();
        // 44100 × 60 samples at 44100 Hz in one channel make a 60-second clip, so the music is
        // still playing for the whole test.
        music.clip = AudioClip.Create("Theme", 44100 * 60, 1, 44100, false);
        music.Play();
        EngineLoop.Step();

        Assert.True(music.isPlaying);

        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Input.ReleaseKey(KeyCode.Escape);
        RuntimeManager.GetBus("bus:/").getPaused(out bool busPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(busPaused);
        Assert.False(music.isPlaying);
        Assert.True(Cursor.visible);
        Assert.True(panel.activeSelf);
        Assert.True(PlayerData.instace.isPaused);
        Assert.False(PlayerData.instace.canRotateCamera);
        Assert.Equal(1, highlighted);

        // A frame with Escape up separates the two presses, so the second one arrives as a new
        // press rather than a held key.
        EngineLoop.Step();
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        RuntimeManager.GetBus("bus:/").getPaused(out busPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(busPaused);
        Assert.True(music.isPlaying);
        Assert.False(Cursor.visible);
        Assert.False(panel.activeSelf);
        Assert.False(PlayerData.instace.isPaused);
        Assert.True(PlayerData.instace.canRotateCamera);

        // The exit button's confirmation leaves for the main menu at full speed.
        menu.ShowMenu();
        menu.ConfirmButtonClicked();
        EngineLoop.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenuReal", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FromTheStartHoldingTheMouseOpensTheHandMenuAndEscapePausesAndResumes()
    {
        Program.Start();
        HandMenuController.instance.SetMenuOptionState(HandMenuOptionType.Axe, true);
        // Logs is cleared here so the later check for "Exception" covers only the hand-menu steps,
        // not startup.
        Logs.Clear();
        Input.PressKey(KeyCode.Mouse0);
        EngineLoop.Run(1f);
        // With the Axe option enabled, holding Mouse0 for one second is expected to set
        // isMenuEnabled, and releasing it to clear it.
        Assert.True(Get<bool>(HandMenuController.instance, "isMenuEnabled"));
        Input.ReleaseKey(KeyCode.Mouse0);
        EngineLoop.Run(1f);
        Assert.False(Get<bool>(HandMenuController.instance, "isMenuEnabled"));
        Assert.DoesNotContain(Logs, l => l.Contains("Exception"));

        Program.Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(PlayerData.instace.isPaused);
        Program.Press(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PlayerData.instace.isPaused);
    }
}
