/*
 * Checks code entry on a keypad that holds a single code. MakeKeypad puts a screen renderer, a
 * display and the code list into private fields, then steps one frame so the keypad starts with
 * them. Each test presses digits, calls CheckCode, and reads the display text, the screen colour
 * and how often the unlock or wrong-code event fired.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class KeypadTests : GameTest
{
    Keypad MakeKeypad(out MeshRenderer screen, out TextMeshProUGUI display)
    {
        var go = new GameObject("Keypad");
        var keypad = go.AddComponent<Keypad>();
        screen = new GameObject("Screen").AddComponent<MeshRenderer>();
        // Each keypad gets a material of its own, and the colour assertions read that material.
        screen.material = new Material(Shader.Find("Standard"));
        display = new GameObject("Display").AddComponent<TextMeshProUGUI>();
        Set(keypad, "screenMeshRenderer", screen);
        Set(keypad, "displayText", display);
        Set(keypad, "keycodes", new[] { "1963" });
        EngineLoop.Step();
        return keypad;
    }

    [Fact]
    public void RightCodeUnlocksAndTurnsTheScreenGreen()
    {
        var keypad = MakeKeypad(out var screen, out var display);
        int unlocked = 0;
        keypad.OnUnlock.AddListener(() => unlocked++);
        foreach (var d in new[] { "1", "9", "6", "3" }) keypad.PressKey(d);
        Assert.Equal("1963", display.text);
        keypad.CheckCode();
        Assert.Equal(1, unlocked);
        Assert.Equal(Color.green, screen.material.color);
    }

    [Fact]
    public void WrongCodeClearsTheInput()
    {
        var keypad = MakeKeypad(out var screen, out var display);
        int wrong = 0;
        keypad.OnWrongCode.AddListener(() => wrong++);
        // Five digits are pressed but only four are shown, so the display holds at most four.
        foreach (var d in new[] { "1", "2", "3", "4", "5" }) keypad.PressKey(d);
        Assert.Equal("1234", display.text);
        keypad.CheckCode();
        Assert.Equal(1, wrong);
        // A wrong code resets the display to four dashes and turns the screen cyan.
        Assert.Equal("----", display.text);
        Assert.Equal(Color.cyan, screen.material.color);
    }
}
