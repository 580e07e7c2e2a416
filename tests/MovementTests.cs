/*
 * Checks player movement on a rig built from the first scene: walking, jumping, pushing, swimming,
 * gravity scaling and speed zones, plus a moving platform on its own. Input goes in through the
 * Player action map of InputManager. Results are read from the controller's transform, its
 * kinematic motor and its speed fields after EngineLoop runs for a set time. PlayerRig builds the
 * rig and measures a one-second walk, so tests can compare speeds by distance travelled.
 */
using System;
using KinematicCharacterController;
using UnityEngine;
using Xunit;

// The player rig from the start (its Player component feeds it the input actions).
static class PlayerRig
{
    public static PlayerController Build(Action<PlayerController> beforeStart = null)
    {
        // Settings and speed adjusters are reset before the scene is built; ClearAllAdjusters is
        // called on the type itself, so its adjusters outlive any single scene and would otherwise
        // carry a slowdown from one test into the next.
        GameSettings.ReloadSettings();
        PlayerSpeed.ClearAllAdjusters();
        FirstScene.Build();
        var controller = FirstScene.Player.GetComponent<PlayerController>();
        // The hook runs before the 0.5 s settle, so a field set there is already in place when the
        // controller first runs; the gravity test uses this for GravityStrengthMod.
        beforeStart?.Invoke(controller);
        EngineLoop.Run(0.5f);
        return controller;
    }

    public static BridezoInput.PlayerActions Actions => InputManager.Instance.Input.Player;

    // Distance walked with forward held for one second.
    public static float WalkOneSecond(PlayerController controller)
    {
        Vector3 start = controller.transform.position;
        Actions.Move.SetValue(new Vector2(0f, 1f));
        EngineLoop.Run(1f);
        Actions.Move.SetValue(Vector2.zero);
        // Half a second with no input lets the player come to rest, so the measured distance
        // includes the slowdown and the next walk starts from standstill.
        EngineLoop.Run(0.5f);
        return Vector3.Distance(start, controller.transform.position);
    }
}

public class MovementTests : GameTest
{
    static BridezoInput.PlayerActions Actions => PlayerRig.Actions;

    [Fact]
    public void HeldForwardWalksOnTheFloorAndAJumpLandsAgain()
    {
        var controller = PlayerRig.Build();
        Vector3 start = controller.transform.position;
        Assert.True(controller.Motor.GroundingStatus.IsStableOnGround);

        Actions.Move.SetValue(new Vector2(0f, 1f));
        EngineLoop.Run(1f);
        Assert.True(Vector3.Distance(start, controller.transform.position) > 2f);
        Assert.True(controller.Motor.GroundingStatus.IsStableOnGround);
        Assert.True(PlayerData.IsPlayerMoving());
        Actions.Move.SetValue(Vector2.zero);

        float groundY = controller.transform.position.y;
        // Jump is held for a single step, which checks that a tap alone is enough to leave the
        // ground.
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
        // The end sits 10 m along x. With a 0.5 s wait at each end, the platform should be part
        // way (0.5–9 m) at 1.5 s and within 0.3 m of the end at 3 s.
        end.position = new Vector3(10f, 0f, 0f);
        var mover = platform.AddComponent<GenericMovingPlatform>();
        Set(mover, "startPos", start);
        Set(mover, "endPos", end);
        Set(mover, "waitTime", 0.5f);

        EngineLoop.Run(1.5f);
        Assert.InRange(platform.transform.position.x, 0.5f, 9f);
        EngineLoop.Run(1.5f);
        Assert.InRange(platform.transform.position.x, 9.7f, 10f);
    }

    [Fact]
    public void PushingACrateSlowsTheWalkAndLettingGoRestoresIt()
    {
        var controller = PlayerRig.Build();
        float normal = PlayerRig.WalkOneSecond(controller);

        var crate = new GameObject("Crate", typeof(Rigidbody), typeof(BoxCollider));
        crate.transform.position = new Vector3(5f, 0.5f, 0f);
        var pushable = crate.AddComponent<PushableObject>();
        EngineLoop.Step();
        pushable.StartInteract();
        float pushing = PlayerRig.WalkOneSecond(controller);
        pushable.InternalCancelInteract();
        float after = PlayerRig.WalkOneSecond(controller);

        // Pushing is expected to cut the one-second walk to about a third (factor 0.33), and
        // cancelling to restore it; both are checked to one decimal.
        Assert.Equal(normal * 0.33f, pushing, 1);
        Assert.Equal(normal, after, 1);
    }

    [Fact]
    public void GravityReadAndWrittenBackIsUnchangedUnderTheSceneModifier()
    {
        var controller = PlayerRig.Build(c => Set(c, "GravityStrengthMod", 0.6f));
        Vector3 gravity = controller.Gravity;
        // -32 scaled by the 0.6 modifier gives -19.2. Locking and unlocking gravity through a
        // GenericFollowWithPhysics, and then ResetGravity, must each leave this scaled value
        // rather than the unscaled -32.
        Assert.Equal(-32f * 0.6f, gravity.y, 3);

        var follow = new GameObject("Follow", typeof(PhysicsMover)).AddComponent<GenericFollowWithPhysics>();
        follow.EnableLockedGravity();
        follow.DisableLockedGravity();
        Assert.Equal(gravity, controller.Gravity);

        controller.ResetGravity();
        Assert.Equal(gravity, controller.Gravity);
    }

    [Fact]
    public void SwimmingForwardSettlesAtTheSwimSpeed()
    {
        var controller = PlayerRig.Build();
        Actions.Move.SetValue(new Vector2(0f, 1f));
        EngineLoop.Run(1f);
        // Speed is taken from the motor's velocity flattened onto the ground plane, so only
        // horizontal motion counts.
        float walk = Vector3.ProjectOnPlane(controller.Motor.BaseVelocity, Vector3.up).magnitude;

        controller.isSwimming = true;
        EngineLoop.Run(3f);
        float swim = Vector3.ProjectOnPlane(controller.Motor.BaseVelocity, Vector3.up).magnitude;
        Actions.Move.SetValue(Vector2.zero);

        // After three seconds of swimming, horizontal speed must lie between 2 and 2.5 times the
        // walking speed; the extra 0.01 absorbs rounding at the upper bound.
        Assert.InRange(swim, walk * 2f, walk * 2.5f + 0.01f);
    }

    [Fact]
    public void SpeedChangeZoneSlowsThePlayerInsideAndEasesBackAfter()
    {
        var controller = PlayerRig.Build();
        var zone = new GameObject("Zone", typeof(BoxCollider)).AddComponent<SpeedChangeZone>();
        zone.newSpeedValue = 4f;
        zone.changeTime = 1f;
        EngineLoop.Step();

        // SendMessage calls the zone's trigger handler directly with the player's capsule, so no
        // physics overlap is needed.
        zone.SendMessage("OnTriggerEnter", controller.Motor.Capsule);
        EngineLoop.Run(1.5f);
        Assert.Equal(4f, controller.MaxStableMoveSpeed, 3);

        zone.SendMessage("OnTriggerExit", controller.Motor.Capsule);
        EngineLoop.Run(0.5f);
        // With changeTime 1, half a second after leaving, the speed lies between 5 and 9 on its
        // way from 4 back to 10. It reaches 10 after one more second.
        Assert.InRange(controller.MaxStableMoveSpeed, 5f, 9f);
        EngineLoop.Run(1f);
        Assert.Equal(10f, controller.MaxStableMoveSpeed, 3);
    }
}
