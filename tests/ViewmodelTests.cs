/*
 * Exercises the flipbook hand viewmodels: the default right hand and its frames, the axe trigger,
 * a generic add/remove action, the ladder hands with their reversed unequip, the reverse FMOD
 * sound, putting the fire hand away, forced hover on the rope pull and the older animator-based
 * handler. Tests count frames with Frames and read which viewmodel each hand holds. The state
 * passes through the hands rig, the hand menu, the queue of viewmodels to add and the reversed
 * flag of the animation.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static InteractionTests;

// The flipbook hands: the index data, the triggers and actions that add and remove viewmodels, the ladder hands.
public class ViewmodelTests : GameTest
{
    [Fact]
    public void RightHandStartsOnItsDefaultAndFlipsFrames()
    {
        var hands = Rig();
        Frames(30);
        Assert.IsType<RightHandViewmodel>(hands.rightHand);
        Assert.NotNull(hands.RightHand.texture);
        Assert.Null(hands.leftHand);
    }

    [Fact]
    public void AxeTriggerEquipsTheAxeWhileThePlayerIsInsideLookingAtIt()
    {
        var hands = Rig();
        PlayerData.instace.handMenuController = new GameObject("HandMenu").AddComponent<HandMenuController>();
        var trigger = new GameObject("AxeTrigger").AddComponent<AxeEquipTrigger>();
        trigger.transform.position = Ahead;
        Frames(3);
        // If the player has no collider yet, one is added, so the exit message below finds the
        // same collider.
        trigger.SendMessage("OnTriggerEnter", FirstScene.Player.GetComponent<Collider>() ?? FirstScene.Player.AddComponent<CapsuleCollider>());
        Frames(3);
        Assert.IsType<AxeViewmodel>(hands.rightHand);

        trigger.SendMessage("OnTriggerExit", FirstScene.Player.GetComponent<Collider>());
        Frames(3);
        Assert.IsType<RightHandViewmodel>(hands.rightHand);
    }

    [Fact]
    public void AddRemoveActionUsesTheViewmodelItIsGiven()
    {
        var hands = Rig();
        var action = new GameObject("Action").AddComponent<GenericAddRemoveViewmodel>();
        Frames(3);
        // The action passes on the viewmodel it is given: adding swim replaces the right hand, and
        // removing it brings the default hand back.
        action.AddViewmodel(Viewmodel.SWIM_Swim);
        Assert.IsType<SwimViewmodel>(hands.rightHand);
        action.RemoveViewmodel(Viewmodel.SWIM_Swim);
        Assert.IsType<RightHandViewmodel>(hands.rightHand);
    }

    [Fact]
    public void LeavingTheLadderPlaysTheUnequipBeforeTheHandsGo()
    {
        var hands = Rig();
        Frames(3);
        hands.AttachedToLadder(true);
        Frames(30);
        Assert.IsType<LadderViewmodel>(hands.leftHand);

        // Six frames after detaching, the ladder viewmodel is still there but playing backwards.
        // Only when the reversed unequip has run out does the left hand empty and the right hand
        // return.
        hands.AttachedToLadder(false);
        Frames(6);
        Assert.IsType<LadderViewmodel>(hands.leftHand);
        Assert.True(hands.leftHand.reversed);
        Frames(30);
        Assert.Null(hands.leftHand);
        Assert.IsType<RightHandViewmodel>(hands.rightHand);
    }

    [Fact]
    public void ReversedAnimationPlaysItsFmodReverseSound()
    {
        var hands = Rig();
        Frames(3);
        var reverse = EventReference.Find("event:/SFX/Viewmodels/Test Reverse");
        var anim = ScriptableObject.CreateInstance<ViewmodelAnimation>();
        // Four empty frames, and the viewmodel starts on the last one, index 3, reversed. One step
        // backwards must start exactly one instance of the custom reverse event, not the forward
        // one.
        anim.animationFrames = new Texture2D[4];
        anim.reverseable = anim.hasSound = true;
        anim.viewmodelSoundEvent = EventReference.Find("event:/SFX/Viewmodels/Test");
        anim.customReverseSoundEvent = reverse;
        var collection = ScriptableObject.CreateInstance<ViewmodelCollection>();
        collection.animations = new[] { anim };
        var viewmodel = new AnimationViewmodel(hands, collection, HandType.Left);
        viewmodel.currentFrameIndex = 3;
        viewmodel.reversed = true;
        viewmodel.Step();
        RuntimeManager.GetEventDescription(reverse).getInstanceCount(out int playing);
        Assert.Equal(1, playing);
    }

    [Fact]
    public void PuttingTheFireHandAwayEndsItRestoresTheSpeedAndFadesTheLight()
    {
        var hands = Rig();
        var light = new GameObject("FireLight").AddComponent<Light>();
        Set(new GameObject("FireHandLight").AddComponent<FireHandLightController>(), "fireHandLight", light);
        int deactivated = 0;
        var action = new NamedAction { name = "OnFireHandDeactive", onActivate = new UnityEvent() };
        action.onActivate.AddListener(() => deactivated++);
        CrossSceneActionHandler.Instance.AddNamedAction(action);
        Frames(3);
        // The fire hand is put away twice, first with RetractHandMenu and then with the
        // CancelHandMenu button. The deactivation counter keeps running across both passes, so it
        // reads 1 and then 2.
        foreach (var rightButton in new[] { false, true })
        {
            HandMenuController.instance.ForceEquipAndLockFireHand();
            HandMenuController.instance.UnlockFireHand();
            Frames(60);
            Assert.IsType<FireHandViewmodel>(hands.rightHand);
            // While the fire hand is held, the HandMenu_Speed adjuster slows the player to 0.8.
            // Putting it away brings it back to 1 and fades the light to 0.
            Assert.Equal(0.8f, PlayerSpeed.GetAdjusterValue("HandMenu_Speed"));
            if (rightButton) InputManager.Instance.Input.Player.CancelHandMenu.Press(); else hands.RetractHandMenu();
            Frames(10);
            InputManager.Instance.Input.Player.CancelHandMenu.Release();
            Frames(60);
            Assert.IsType<RightHandViewmodel>(hands.rightHand);
            Assert.Equal(rightButton ? 2 : 1, deactivated);
            Assert.Equal(1f, PlayerSpeed.GetAdjusterValue("HandMenu_Speed"));
            Assert.Equal(0f, light.intensity);
        }
    }

    [Fact]
    public void ForcedHoverRopePullReachesWithNothingAimedAt()
    {
        var hands = Rig();
        Frames(3);
        // The rope pull is turned from its enum into an index, registered as an input viewmodel
        // and then queued for the left hand with hover forced on. Even with nothing aimed at, the
        // left hand reaches: a click-interact viewmodel on animation index 1.
        int rope = ViewmodelIndex.GetViewmodelConstant(Viewmodel.CIV_RopePull);
        hands.InputViewmodelAdd(ViewmodelIndex.GetViewmodel(rope));
        hands.SetForceHover(true);
        hands.AddViewmodelToQueue(rope, HandType.Left);
        Frames(60);
        Assert.IsType<ClickInteractViewmodel>(hands.leftHand);
        Assert.Equal(1, hands.leftHand.currentAnimationIndex);
    }

    [Fact]
    public void OldHandsApplyHoverAfterAQueuedSwitchToTheHeldViewmodel()
    {
        FirstScene.Build();
        EngineLoop.Step();
        var handler = ViewmodelHandler.Instance;
        // The switch is queued and the interact delay then marked complete, in that order, before
        // hover is applied to the held viewmodel. The animator's Hover flag must then be set.
        handler.SwitchToViewmodelAfterAnim(OldViewmodel.HandR);
        handler.InteractDelayComplete();
        handler.UpdateHoverState(true, OldViewmodel.HandR);
        Assert.True(handler.GetAnimator(OldViewmodel.HandR).GetBool("Hover"));
    }
}
