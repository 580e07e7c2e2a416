/*
 * Checks the console's transcript. Each line entered is echoed after "> " and followed by the
 * reply, and a blank line adds nothing. It also covers history recall, showing and hiding the
 * console with the back quote, help and reply texts, and a tutorial requested before its assets
 * are registered.
 */
using TMPro;
using UnityEngine;
using Xunit;

// The developer console through the host's own path: Program.Start, then Program.Enter/Press for each line or key.
public class ConsoleTests : GameTest
{
    static TMP_InputField InputField => DeveloperConsole.instance.GetComponentInChildren<TMP_InputField>(true);

    [Fact]
    public void CommandsAnswerFromTheGameAndBlankLinesLogNothing()
    {
        Program.Start();
        // The command name matches "Echo" in either case, and the extra space before the argument
        // does not reach the reply.
        Assert.Equal("> Echo  Hi There\nHi There\n", Program.Enter("Echo  Hi There"));
        Assert.Equal("> teleport 4 0 -6\nTeleported player to 4, 0, -6\n", Program.Enter("teleport 4 0 -6"));
        // The regex allows extra digits after 0.0 in the y coordinate. x and z are the exact
        // values from the teleport just before.
        Assert.Matches(@"^> getpos\nPlayer is at 4, 0\.0\d*, -6\n$", Program.Enter("getpos"));
        Assert.Equal("", Program.Enter("   "));
    }

    [Fact]
    public void UpArrowRecallsTheLastCommandAndTheBackQuoteClosesAndReopens()
    {
        Program.Start();
        Program.Enter("echo first");
        Program.Enter("echo second");
        Program.Press(KeyCode.UpArrow);
        Assert.Equal("echo second", InputField.text);

        // While the console is closed, entered lines produce no output. After 0.3 s the input
        // field is expected to be inactive.
        Program.Press(KeyCode.BackQuote);
        Assert.False(DeveloperConsole.instance.GetIsOpen);
        Assert.Equal("", Program.Enter("echo hidden"));
        EngineLoop.Run(0.3f);
        Assert.False(InputField.gameObject.activeInHierarchy);

        Program.Press(KeyCode.BackQuote);
        Assert.True(DeveloperConsole.instance.GetIsOpen);
        Assert.Equal("> echo shown\nshown\n", Program.Enter("echo shown"));
    }

    [Fact]
    public void CopiedHelpAndReplyTextsNameTheirOwnCommand()
    {
        Program.Start();
        Assert.StartsWith("> help noclip\nToggles noclip", Program.Enter("help noclip"));
        Assert.Contains("player mouse sensitivity set to 2", Program.Enter("setmousesensitivity 2"));
        Assert.Equal(2f, GameSettings.MouseSensitivity);
        Assert.Contains("or toggletoneverb '<int>'", Program.Enter("help toggletoneverb"));
    }

    // Without the localization sheet the text itself stays missing, so the test reads the code the deferred Display set.
    [Fact]
    public void ATutorialShownBeforeItsPrefabLoadedIsDisplayedOnceLoaded()
    {
        // Clears Tutorial's private static initialized flag, so the Display below comes before
        // initialization.
        typeof(Tutorial).GetField("initialized", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        Tutorial.Display(Tutorial.Tutorials.WALK);
        FirstScene.RegisterAssets();
        EngineLoop.RunInitializeOnLoadMethods(typeof(Tutorial).Assembly);
        EngineLoop.Run(1.5f);
        // localizedText and my_code are private, so they are read through Get.
        Assert.Equal("[tutorial_move]", Get<string>(Get<LocalizedText>(Tutorial.INSTANCE, "localizedText"), "my_code"));
    }
}
