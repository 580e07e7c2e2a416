using KinematicCharacterController;
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    // The player rig from the start, with the Player component that feeds it the input actions.
    PlayerController BuildPlayer()
    {
        FirstScene.Build();
        var controller = FirstScene.Player.GetComponent<PlayerController>();
        var player = FirstScene.Player.AddComponent<Player>();
        player.Character = controller;
        player.camera = controller.GetComponentInChildren<Camera>();
        EngineLoop.Run(0.5f);
        return controller;
    }

    static BridezoInput.PlayerActions Actions => InputManager.Instance.Input.Player;

    [Fact]
    public void HeldForwardWalksOnTheFloorAndAJumpLandsAgain()
    {
        var controller = BuildPlayer();
        Vector3 start = controller.transform.position;
        Assert.True(controller.Motor.GroundingStatus.IsStableOnGround);

        Actions.Move.SetValue(new Vector2(0f, 1f));
        EngineLoop.Run(1f);
        Assert.True(Vector3.Distance(start, controller.transform.position) > 2f);
        Assert.True(controller.Motor.GroundingStatus.IsStableOnGround);
        Assert.True(PlayerData.IsPlayerMoving());
        Actions.Move.SetValue(Vector2.zero);

        float groundY = controller.transform.position.y;
        Actions.Jump.Press();
        EngineLoop.Step();
        Actions.Jump.Release();
        EngineLoop.Run(0.2f);
        Assert.True(controller.transform.position.y > groundY + 0.5f);
        Assert.False(controller.Motor.GroundingStatus.IsStableOnGround);
        EngineLoop.Run(1.5f);
        Assert.True(controller.Motor.GroundingStatus.IsStableOnGround);
        Assert.Equal(groundY, controller.transform.position.y, 2);
    }

    [Fact]
    public void MovingPlatformTravelsFromStartToEnd()
    {
        var platform = new GameObject("Platform", typeof(BoxCollider), typeof(PhysicsMover));
        var start = new GameObject("Start").transform;
        var end = new GameObject("End").transform;
        end.position = new Vector3(10f, 0f, 0f);
        var mover = platform.AddComponent<GenericMovingPlatform>();
        Set(mover, "startPos", start);
        Set(mover, "endPos", end);
        Set(mover, "waitTime", 0.5f);

        EngineLoop.Run(1.5f);
        float x = platform.transform.position.x;
        Assert.InRange(x, 0.5f, 9f);
        EngineLoop.Run(1.5f);
        Assert.InRange(platform.transform.position.x, 9.7f, 10f);
    }
}
