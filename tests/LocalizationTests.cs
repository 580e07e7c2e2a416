/*
 * Checks localised text fields against the parsed translation sheet. A field whose text is a
 * bracketed code shows its translation, falls back to English, and marks unknown codes while
 * retrying them. StartGame runs first in each test so the sheet is parsed before any field
 * initialises. Field then builds a label, and a short run lets its LocalizedText replace the code.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests : GameTest
{
    // The game's start: settings from fresh storage, the on-load methods (Localization.Initialize loads the fonts, then the
    // sheet), and frames until the sheet is parsed.
    internal static void StartGame()
    {
        GameSettings.ReloadSettings();
        FirstScene.RegisterAssets();
        EngineLoop.RunInitializeOnLoadMethods(typeof(Localization).Assembly);
        // At most 300 frames are stepped; the first test asserts that parsing finished within
        // them.
        for (int frame = 0; frame < 300 && !Localization.TranslationsParsed; frame++) EngineLoop.Step();
    }

    // A text field as the editor leaves it: its text is the code.
    static TextMeshProUGUI Field(string code, bool repeatCheck = false)
    {
        var go = new GameObject("Label");
        var text = go.AddComponent<TextMeshProUGUI>();
        text.text = code;
        go.AddComponent<LocalizedText>().repeatCheckInitialize = repeatCheck;
        return text;
    }

    [Fact]
    public void SheetCodeShowsEnglishAndFallsBackToItInALanguageWithoutTheLine()
    {
        StartGame();
        Assert.True(Localization.TranslationsParsed);
        // The trailing space in the code still resolves to the English line.
        var label = Field("[New_Game] ");
        EngineLoop.Run(0.1f);
        Assert.Equal("New Game", label.text);

        GameSettings.SetLanguage(Localization.Languages.Japanese);
        Assert.Equal(Localization.Languages.Japanese, Localization.Language);
        // The line has no Japanese text, so the label keeps the English after the switch.
        Assert.Equal("New Game", label.text);
    }

    [Fact]
    public void UnknownCodeKeepsItsPlaceholderAndRetries()
    {
        StartGame();
        var label = Field("[no_such_code]");
        // After 2.5 s the label shows the code followed by the missing marker, and the miss has
        // been logged at least three times.
        EngineLoop.Run(2.5f);
        Assert.Equal("[no_such_code] TRANSLATION MISSING", label.text);
        Assert.True(Logs.FindAll(l => l.Contains("did not contain [no_such_code]")).Count >= 3);
    }

    [Fact]
    public void RepeatedInitializeKeepsTheCode()
    {
        StartGame();
        var label = Field("[continue]", repeatCheck: true);
        EngineLoop.Run(0.2f);
        Assert.Equal("Continue", label.text);
    }

    [Fact]
    public void FieldWithoutCodeStaysEmptyOnLanguageChange()
    {
        StartGame();
        var label = Field("");
        EngineLoop.Run(0.1f);
        GameSettings.SetLanguage(Localization.Languages.German);
        Assert.Equal("", label.text);
    }

    [Fact]
    public void StartButtonSaysNewGameWithoutASave()
    {
        StartGame();
        var label = Field("[continue]");
        var button = new GameObject("StartButton");
        button.SetActive(false);
        Set(button.AddComponent<StartButtonTextController>(), "localizedText", label.GetComponent<LocalizedText>());
        button.SetActive(true);
        EngineLoop.Run(0.2f);
        // The fresh data folder holds no save, so the label reads New Game even though its code is
        // the one that otherwise shows Continue.
        Assert.False(SaveManager.HasSave());
        Assert.Equal("New Game", label.text);
    }
}
