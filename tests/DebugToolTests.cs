/*
 * Checks the debug tools: error-log lines and their relay, the speed-run timer, the FPS file
 * logger, noclip started from the console, and photo mode's camera points. Time passes only
 * through the engine loop's simulated frames.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class DebugToolTests : GameTest
{
    [Fact]
    public void ErrorLogLinesShowOnTheHandlerThenSlideOutBeforeTheyGo()
    {
        ErrorLog.Log("Cutscene failed to load.");
        new GameObject("Relay").AddComponent<ErrorLogAction>().InvokeErrorLog("Second");
        var texts = ErrorLogHandler.Instance.GetComponentsInChildren<TextMeshProUGUI>();
        Assert.Equal(new[] { "Cutscene failed to load.", "Second" }, System.Array.ConvertAll(texts, t => t.text));

        // After duration + 1 s the first line still exists but has moved left of its anchor. Three
        // seconds later it is destroyed, which Unity's == null reports.
        EngineLoop.Run(ErrorLog.duration + 1f);
        Assert.True(texts[0] != null);
        Assert.True(texts[0].rectTransform.anchoredPosition.x < 0);
        EngineLoop.Run(3f);
        Assert.True(texts[0] == null);
    }

    [Fact]
    public void SpeedRunTimerStopsWhenFinished()
    {
        var timer = new GameObject("Timer").AddComponent<SpeedRunTimer>();
        EngineLoop.Run(1f);
        timer.Isfinnished();
        // elapsedTime read at the finish is about 1 s and must not grow afterwards.
        float at = timer.elapsedTime;
        EngineLoop.Run(1f);
        Assert.InRange(at, 0.9f, 1.1f);
        Assert.Equal(at, timer.elapsedTime);
    }

    [Fact]
    public void FpsTrackerWritesAnEntryEveryInterval()
    {
        new GameObject("Fps").AddComponent<FPS_TRACKER>();
        EngineLoop.Run(5.5f);
        // Within 5.5 s the tracker should have written exactly one file under
        // persistentDataPath/Bridezo, holding exactly one entry that reports 60 FPS.
        var files = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Bridezo"));
        var lines = File.ReadAllText(Assert.Single(files)).Trim().Split('\n');
        Assert.Contains("FPS: 60", Assert.Single(lines));
    }

    [Fact]
    public void NoclipFliesForwardOnWAndBReturnsThePlayer()
    {
        Program.Start();
        Assert.Contains("Noclip enabled", Program.Enter("noclip"));
        var cam = DebugGame.Instance.NoclipCamera.transform;
        var start = cam.position;
        Input.PressKey(KeyCode.W);
        EngineLoop.Run(1f);
        Input.ReleaseKey(KeyCode.W);
        // Holding W for 1 s should move the noclip camera about 5 units along its forward.
        Assert.InRange(Vector3.Dot(cam.position - start, cam.forward), 4.5f, 5.5f);
        Program.Press(KeyCode.B);
        // B restores the player and removes the noclip camera, which reads as null once destroyed.
        Assert.True(FirstScene.Player.activeSelf);
        Assert.Null(DebugGame.Instance.NoclipCamera);
    }

    [Fact]
    public void PhotoModeAddsCameraPointsAndGivesThePlayerCameraBack()
    {
        Program.Start();
        var camera = Camera.main;
        Program.Press(KeyCode.F9);
        Program.Press(KeyCode.U);
        Program.Press(KeyCode.O);
        Assert.True(camera.orthographic);
        Assert.Equal(1, CameraMode.Instance.PointCount);
        // Leaving photo mode restores the perspective camera and clears the points it added.
        Program.Press(KeyCode.F9);
        Assert.False(camera.orthographic);
        Assert.Equal(0, CameraMode.Instance.PointCount);
    }
}
