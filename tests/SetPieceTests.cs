using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class SetPieceTests : GameTest
{
    [Fact]
    public void TheSafeOpensItsDoorForTheRightCode()
    {
        var safe = new GameObject("Safe").AddComponent<SafeController>();
        var door = new GameObject("DoorPivot").AddComponent<Animator>();
        var screen = new GameObject("Screen").AddComponent<TextMeshProUGUI>();
        var button = new GameObject("Button1").AddComponent<GenericInteractable>();
        Set(safe, "doorPivotAnimator", door);
        Set(safe, "correctPass", "1738");
        Set(safe, "tmpText", screen);
        Set(safe, "buttons", new List<GenericInteractable> { button });
        EngineLoop.Step();
        Assert.Equal("****", screen.text);

        foreach (int digit in new[] { 1, 7, 3, 8 }) safe.PressButton(digit);
        Assert.Equal("1738", screen.text);
        safe.TryOpenSafe();
        Assert.False(button.CanInteract);
        EngineLoop.Run(0.6f);
        Assert.Equal(Color.green, screen.color);
        Assert.False(door.GetBool("Open"));

        EngineLoop.Run(1.5f);
        Assert.True(door.GetBool("Open"));
        Assert.Contains("Opened", Logs);
        Assert.Equal("****", screen.text);
        Assert.Equal(Color.white, screen.color);
        Assert.True(button.CanInteract);
    }
}
