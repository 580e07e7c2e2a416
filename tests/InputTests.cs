/*
 * Checks the game's input actions against simulated keyboard and gamepad input, stepping one frame
 * after each change before reading. Actions reads through InputManager.Instance on every use, so
 * after the manager is destroyed it reads whatever the property returns next. The constructor
 * touches the instance so a manager exists once the base constructor has reset the engine.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class InputTests : GameTest
{
    static BridezoInput Actions => InputManager.Instance.Input;

    public InputTests() => _ = InputManager.Instance;

    [Fact]
    public void HeldMoveKeysAndTheGamepadStickReadAsTheMoveVector()
    {
        Input.PressKey(KeyCode.D);
        EngineLoop.Step();
        Assert.Equal(new Vector2(1f, 0f), Actions.Player.Move.ReadValue<Vector2>());
        Assert.False(InputManager.Instance.IsGamepad);

        Input.PressKey(KeyCode.W);
        EngineLoop.Step();
        Vector2 diagonal = Actions.Player.Move.ReadValue<Vector2>();
        // Two held keys give a normalised diagonal: each axis is 1/√2 ≈ 0.7071, compared to three
        // decimals.
        Assert.Equal(0.7071f, diagonal.x, 3);
        Assert.Equal(0.7071f, diagonal.y, 3);

        Input.ReleaseKey(KeyCode.W);
        Input.ReleaseKey(KeyCode.D);
        EngineLoop.Step();
        Assert.Equal(Vector2.zero, Actions.Player.Move.ReadValue<Vector2>());
        // Releasing both keys must clear both the value and the active control before the gamepad
        // is added.
        Assert.Null(Actions.Player.Move.activeControl);

        InputSystem.AddDevice<Gamepad>().leftStick.SetValue(new Vector2(0f, -0.5f));
        EngineLoop.Step();
        Assert.Equal(new Vector2(0f, -0.5f), Actions.Player.Move.ReadValue<Vector2>());
        // The stick value comes through unchanged, its device becomes the action's active one, and
        // IsGamepad turns true.
        Assert.IsType<Gamepad>(Actions.Player.Move.activeControl.device);
        Assert.True(InputManager.Instance.IsGamepad);
    }

    [Fact]
    public void AJumpPressCountsOnItsOwnFrameOnly()
    {
        var jump = Actions.Player.Jump;
        int started = 0, canceled = 0;
        jump.started += _ => started++;
        jump.canceled += _ => canceled++;

        Input.PressKey(KeyCode.Space);
        EngineLoop.Step();
        Assert.True(jump.WasPressedThisFrame());
        Assert.True(jump.IsPressed());
        Assert.Equal(1, started);

        // On the second frame of the same hold, the press no longer counts as this frame's, but
        // the button is still held.
        EngineLoop.Step();
        Assert.False(jump.WasPressedThisFrame());
        Assert.True(jump.IsPressed());

        Input.ReleaseKey(KeyCode.Space);
        EngineLoop.Step();
        Assert.True(jump.WasReleasedThisFrame());
        Assert.False(jump.IsPressed());
        Assert.Equal(1, canceled);
        EngineLoop.Step();
        Assert.False(jump.WasReleasedThisFrame());
    }

    [Fact]
    public void ABindingOverrideSavedAsJsonLoadsIntoTheNextInputManager()
    {
        Actions.Player.Jump.ApplyBindingOverride(0, "<Keyboard>/j");
        InputManager.Instance.SaveRebinds();
        // The override is saved before the manager is destroyed. The step lets the destruction
        // happen, and afterwards Space no longer jumps while J does.
        Object.Destroy(InputManager.Instance.gameObject);
        EngineLoop.Step();

        Input.PressKey(KeyCode.Space);
        EngineLoop.Step();
        Assert.False(Actions.Player.Jump.IsPressed());
        Input.PressKey(KeyCode.J);
        EngineLoop.Step();
        Assert.True(Actions.Player.Jump.WasPressedThisFrame());
    }
}
