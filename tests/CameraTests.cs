/*
 * Tests the player camera through the rig's input actions and frame steps. It covers the Perlin
 * shake as a rotation offset, the screen shake as a position offset, the screen-shake setting
 * turning both off, and mouse look being disabled, scaled by a forced sensitivity, and applied
 * once when forced. TurnOneFrame measures one frame's yaw in degrees, so sensitivity effects can
 * be compared as plain numbers.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    static MainCameraMover Camera => MainCameraMover.instance;

    // Yaw the camera turns in one frame with the mouse moved by x.
    static float TurnOneFrame(float x)
    {
        Vector3 before = Camera.transform.forward;
        // Look input is held for exactly one step and then cleared. With sensitivity 1, an x of 10
        // is expected to turn the camera 10 degrees.
        PlayerRig.Actions.Look.SetValue(new Vector2(x, 0f));
        EngineLoop.Step();
        PlayerRig.Actions.Look.SetValue(Vector2.zero);
        return Vector3.SignedAngle(before, Camera.transform.forward, Vector3.up);
    }

    static CameraShakeAction MakeShakeAction()
    {
        var action = new GameObject("Shake").AddComponent<CameraShakeAction>();
        var shake = new PerlinShake.Params();
        // Fast attack and decay with a short sustain make the shake rise within 0.15 s and end
        // well inside the following second.
        shake.envelope.amplitudeAccelaration = 10f;
        shake.envelope.amplitudeDecay = 10f;
        shake.envelope.amplitudeSustain = 0.2f;
        Set(action, "shakeParam", shake);
        return action;
    }

    [Fact]
    public void ShakeActionTurnsTheCameraUntilItsEnvelopeEnds()
    {
        PlayerRig.Build();
        MakeShakeAction().Invoke();
        EngineLoop.Run(0.15f);
        Assert.NotEqual(Quaternion.identity, Camera.cameraShakeOffset);
        // A gap of more than 0.1 degrees between the wanted and actual rotation shows that the
        // offset reaches the transform.
        Assert.True(Quaternion.Angle(Camera.GetCameraWantedRotation(), Camera.transform.rotation) > 0.1f);

        EngineLoop.Run(1f);
        Assert.Equal(Quaternion.identity, Camera.cameraShakeOffset);
        // Precision 2 means the two rotations only need to agree after rounding.
        Assert.Equal(0f, Quaternion.Angle(Camera.GetCameraWantedRotation(), Camera.transform.rotation), 2);
    }

    [Fact]
    public void ShakeWithoutAShakerIsLoggedAndDropped()
    {
        // No CameraShaker exists in this test, so the shake is expected to produce a log message
        // naming CameraShaker.
        CameraShaker.Shake(new PerlinShake(new PerlinShake.Params()));
        Assert.Contains(Logs, l => l.Contains("CameraShaker"));
    }

    [Fact]
    public void ScreenShakeMovesTheCameraByItsOffsetOnce()
    {
        PlayerRig.Build();
        var shaker = new GameObject("ScreenShake").AddComponent<ScreenShake>();
        // A flat curve at 1 keeps the shake at full strength while it is checked.
        Set(shaker, "shakeCurve", AnimationCurve.Linear(0f, 1f, 1f, 1f));
        shaker.Shake(0.537f, 0.2f);
        EngineLoop.Step();
        // The expected position is the wanted local position plus the offset, both rotated by the
        // parent and compared to 3 decimals.
        Vector3 wanted = Camera.camParent.position + Camera.camParent.rotation * Camera.wantedNormalLocalPos;
        Assert.NotEqual(Vector3.zero, Camera.offset);
        Assert.Equal(0f, Vector3.Distance(wanted + Camera.camParent.rotation * Camera.offset, Camera.transform.position), 3);
    }

    [Fact]
    public void ScreenShakeOptionOffStopsBothShakes()
    {
        PlayerRig.Build();
        GameSettings.DisableScreenshake();
        var shaker = new GameObject("ScreenShake").AddComponent<ScreenShake>();
        Set(shaker, "shakeCurve", AnimationCurve.Linear(0f, 1f, 1f, 1f));
        shaker.Shake(0.537f, 0.2f);
        MakeShakeAction().Invoke();
        EngineLoop.Run(0.15f);
        Assert.Equal(Vector3.zero, Camera.offset);
        Assert.Equal(Quaternion.identity, Camera.cameraShakeOffset);
    }

    [Fact]
    public void DisableCameraMovementStopsMouseLookAndEnableRestoresIt()
    {
        var controller = PlayerRig.Build();
        Assert.Equal(10f, TurnOneFrame(10f), 1);
        controller.DisableCameraMovement();
        Assert.Equal(0f, TurnOneFrame(10f), 1);
        controller.EnableCameraMovement();
        Assert.Equal(10f, TurnOneFrame(10f), 1);
    }

    [Fact]
    public void ForcedMouseSensitivityScalesTheLookUntilUpdated()
    {
        var controller = PlayerRig.Build();
        controller.ForceMouseSensitivity(0.5f);
        // A forced sensitivity of 0.5 halves the turn, so input 10 gives 5 degrees.
        Assert.Equal(5f, TurnOneFrame(10f), 1);
        controller.UpdateMouseSensitivity();
        Assert.Equal(10f, TurnOneFrame(10f), 1);
    }

    [Fact]
    public void ForcedLookOnLaddersAndSeatsUsesTheSensitivityOnce()
    {
        var controller = PlayerRig.Build();
        // Camera movement is disabled, yet the forced call applies the look once: input 3 ×
        // sensitivity 2 = 6 degrees of target yaw.
        GameSettings.MouseSensitivity = 2f;
        controller.DisableCameraMovement();
        float before = Camera._targetHorizontalAngle;
        PlayerRig.Actions.Look.SetValue(new Vector2(3f, 0f));
        Camera.ForceHandleMouseLook();
        Assert.Equal(6f, Camera._targetHorizontalAngle - before, 3);
    }
}
