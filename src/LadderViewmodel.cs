/*
 * Animates one hand on a ladder: it equips the hand, then switches between climbing and lifting
 * clips as that hand grips or lets go, and plays the equip clip in reverse when the player leaves
 * the ladder. RecieveInput and RequestNextAnimation feed HandleEvent, which chooses states, and
 * UpdateState plays the clip for each. While the player is attached, Step overrides normal
 * playback and sets the frame from the hand's position along the ladder, so the animation follows
 * the climb rather than time. A finished unequip ends the viewmodel.
 */
using UnityEngine;
using UnityEngine.Rendering;
using static GrabsiumViewmodelController;

public class LadderViewmodel : GrabsiumViewmodel
{
    /// <summary>
    /// Clip indices: 0 right equip, 1 left equip, 2 lift, 3 climb; the unequip states replay their
    /// equip clip reversed.
    /// </summary>
    enum LadderViewmodelState
    { None, rightEquip, leftEquip, rightUnequip, leftUnequip, climbHand, liftHand }

    private LadderViewmodelState state;
    /// <summary>
    /// Attachment from the previous input, used to detect the input where the player detaches.
    /// </summary>
    private bool wasAttachedToLadder;

    public LadderViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand)
    : base(controller, viewmodel, hand, 0)
    {

    }

    public override void RecieveInput(ViewmodelInput input)
    {
        // Leaving the ladder starts the hand's unequip before the stored input is replaced.
        // wasAttachedToLadder makes this fire only on the change from attached to detached.
        if(wasAttachedToLadder && !input.isAttachedToLadder)
        {
            if(hand == HandType.Left) { UpdateState(LadderViewmodelState.leftUnequip); }
            else { UpdateState(LadderViewmodelState.rightUnequip); }
        }
        wasAttachedToLadder = input.isAttachedToLadder;
        storedInput = input;
        // Once an unequip has started, this input event changes nothing, because the unequip
        // states react only to clip completion.
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    private void HandleEvent(ViewmodelEvent type)
    {
        switch (state)
        {
            case LadderViewmodelState.None:
                {
                    // Only an input, not a clip end, starts the equip; the hand decides which
                    // equip clip plays.
                    if(type == ViewmodelEvent.InputReceived)
                    {
                        if(hand == HandType.Left)
                        {
                            UpdateState(LadderViewmodelState.leftEquip);
                        }
                        else
                        {
                            UpdateState(LadderViewmodelState.rightEquip);    
                        }
                    }
                    break;
                }
            case LadderViewmodelState.rightEquip:
                {
                    if(type == ViewmodelEvent.AnimationCompleted)
                    {
                        // After equipping, the stored input decides whether the hand starts in
                        // climbHand or liftHand.
                        if(storedInput.ladderHandRightAttached) { UpdateState(LadderViewmodelState.climbHand); }
                        else { UpdateState(LadderViewmodelState.liftHand); }
                    }
                    break;
                }
            case LadderViewmodelState.leftEquip:
                {
                    if (type == ViewmodelEvent.AnimationCompleted)
                    {
                        if (storedInput.ladderHandLeftAttached) { UpdateState(LadderViewmodelState.climbHand); }
                        else { UpdateState(LadderViewmodelState.liftHand); }
                    }
                    break;
                }
            case LadderViewmodelState.rightUnequip:
                {
                    if(type == ViewmodelEvent.AnimationCompleted)
                    {
                        FinishViewmodel();
                    }
                    break;
                }
            case LadderViewmodelState.leftUnequip:
                {
                    if(type == ViewmodelEvent.AnimationCompleted)
                    {
                        FinishViewmodel();
                    }
                    break;
                }
            case LadderViewmodelState.climbHand:
                {
                    if(type == ViewmodelEvent.InputReceived)
                    {
                        // While this hand is still attached, climbHand stays; once it lets go and
                        // the player is still on the ladder, the hand switches to liftHand.
                        if (hand == HandType.Left && storedInput.ladderHandLeftAttached)
                        { return; }
                        if (hand == HandType.Right && storedInput.ladderHandRightAttached)
                        { return; }

                        if (storedInput.isAttachedToLadder)
                        {
                            UpdateState(LadderViewmodelState.liftHand);
                            return;
                        }
                    }

                    break;
                }
            case LadderViewmodelState.liftHand:
                {
                    if(type == ViewmodelEvent.InputReceived)
                    {
                        // Mirror of climbHand: a lifted hand stays lifted until it attaches again
                        // while the player is on the ladder.
                        if (hand == HandType.Left && !storedInput.ladderHandLeftAttached)
                        { return; }
                        if (hand == HandType.Right && !storedInput.ladderHandRightAttached)
                        { return; }

                        if (storedInput.isAttachedToLadder)
                        {
                            UpdateState(LadderViewmodelState.climbHand);
                            return;
                        }

                    }
                    break;
                }
            default:
                {
                    // Reached only for enum values without a case above; it logs and leaves the
                    // state unchanged.
                    Debug.LogError("Ladder viewmodel in unknown state: " + state.ToString());
                    break;
                }
        }
    }

    private void UpdateState(LadderViewmodelState newState)
    {
        if(state == newState)
        { return; }

        state = newState;
        // rightUnequip and leftUnequip reuse the equip clips with reversed set, so the hand leaves
        // along the same path it came in.
        switch (newState)
        {
            case LadderViewmodelState.rightEquip:
                {
                    reversed = false;
                    UpdateAnimationIndex(0);
                    break;
                }
            case LadderViewmodelState.leftEquip:
                {
                    reversed = false;
                    UpdateAnimationIndex(1);
                    break;
                }
            case LadderViewmodelState.rightUnequip:
                {
                    reversed = true;
                    UpdateAnimationIndex(0);
                    break;
                }
            case LadderViewmodelState.leftUnequip:
                {
                    reversed = true;
                    UpdateAnimationIndex(1);
                    break;
                }
            case LadderViewmodelState.climbHand:
                {
                    reversed = false;
                    UpdateAnimationIndex(3);
                    // The ladder target is captured when the hand starts climbing.
                    activeInteractable = storedInput.currentInteractable;
                    break;
                }
            case LadderViewmodelState.liftHand:
                {
                    reversed = false;
                    UpdateAnimationIndex(2);
                    break;
                }
            default:
                {
                    Debug.LogError("Attempting to update to unknown ladder viewmodel state: " + newState.ToString());
                    break;
                }
        }
    } 

    public override void Step()
    {

        // Equip and unequip clips play on their own timing, and so does every clip once the player
        // is off the ladder.
        if(state == LadderViewmodelState.rightEquip || state == LadderViewmodelState.leftEquip ||
            state == LadderViewmodelState.rightUnequip || state == LadderViewmodelState.leftUnequip)
        {
            base.Step();
            return; 
        }

        if (!storedInput.isAttachedToLadder)
        {
            
            base.Step();
            return;
        }

        bool isHandAttachedToLadder;
        float handAlongLadder;
        if (hand == HandType.Left)
        {
            isHandAttachedToLadder = storedInput.ladderHandLeftAttached;
            // The left hand reads ladderHand.x and the right reads ladderHand.y; each is inverted,
            // so a reading of 0 maps toward the end of the clip and 1 toward its start.
            handAlongLadder = 1 - storedInput.ladderHand.x;
        }
        else
        {
            isHandAttachedToLadder = storedInput.ladderHandRightAttached;
            handAlongLadder = 1 - storedInput.ladderHand.y;
        }
        int climbIndex = 3;
        int liftIndex = 2;
        // The clip follows the hand's attachment on every step, switching directly through
        // UpdateAnimationIndex without changing state.
        int targetIndex = isHandAttachedToLadder ? climbIndex : liftIndex;

        if(targetIndex != currentAnimationIndex)
        {
            UpdateAnimationIndex(targetIndex);
        }
        handAlongLadder = Mathf.Clamp01(handAlongLadder);
        int numFrames = viewmodel.animations[currentAnimationIndex].animationFrames.Length;

        // The value is pinned to [.002, .998] after clamping. Example with 10 frames and a reading
        // of 0.3: 1 - 0.3 = 0.7, floor(0.7 * 9) = 6, so frame 6; at the .998 cap, floor(8.982) =
        // 8.
        if (handAlongLadder >= .999f) { handAlongLadder = .998f; }
        if (handAlongLadder <= .001f) { handAlongLadder = .002f; }
       

        // The upper clamp is numFrames - 2, so the clip's last frame is never selected here.
        int frame = Mathf.Clamp(Mathf.FloorToInt(handAlongLadder * (numFrames - 1)), 0, numFrames - 1 - 1);

        // The frame is set before base.Step and again after it, so whatever base.Step does to
        // currentFrameIndex, the frame kept is the one computed from the hand position.
        currentFrameIndex = frame;
        base.Step();
        currentFrameIndex = frame;
    }
}
