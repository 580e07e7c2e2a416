/*
 * Animates a rib used as a ladder-climbing tool for one hand, cycling through PullOutRib, Idle,
 * PushInRib and Climb. RecieveInput turns the per-hand ladder attach flags into rising edges, does
 * a one-time setup when the player first attaches, and forwards input to HandleEvent. Animation
 * ends arrive through RequestNextAnimation. While climbing, Step replaces normal frame advance
 * with a frame chosen from the hand's thumb axis. The viewmodel finishes when the player leaves
 * the ladder or when PullOutRib has been entered four times.
 */
using UnityEngine;

public class RibViewmodel : GrabsiumViewmodel
{
    enum RibViewmodelState
    {
        None,

        PullOutRib,
        Idle,
        PushInRib,
        Climb
    }

    RibViewmodelState state;
    /// <summary>
    /// Holds the previous input's isAttachedToLadder. The two fields after it hold the previous
    /// hand attach values used for edge detection.
    /// </summary>
    private bool wasAttachedToLadder;
    private bool lastOtherAttached;
    private bool lastThisAttached;
    private bool initialSetupDone = false;
    private const bool debug = false;
    /// <summary>
    /// Counts entries into PullOutRib, including the one made by the right hand's initial attach.
    /// </summary>
    private int stupidCounter = 0;

    public RibViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand) : base(controller, viewmodel, hand)
    {
    }

    public override void RecieveInput(ViewmodelInput input)
    {
        // Leaving the ladder finishes the viewmodel at once and returns before storedInput and the
        // edge flags are updated.
        if(wasAttachedToLadder && !input.isAttachedToLadder)
        {
            FinishViewmodel();
            initialSetupDone = false;
            return;
        }
        bool thisJustAttached = (hand == HandType.Left) ? input.ladderHandLeftAttached : input.ladderHandRightAttached;
        bool otherJustAttached = (hand == HandType.Left) ? input.ladderHandRightAttached : input.ladderHandLeftAttached;

        // These are rising edges: with attach values false, true, true on three inputs, the edge
        // is true only on the second.
        bool thisCurrentlyAttached = thisJustAttached && !lastThisAttached;
        bool otherAttached = otherJustAttached && !lastOtherAttached;

        lastThisAttached = thisJustAttached;
        lastOtherAttached = otherJustAttached;

        wasAttachedToLadder = input.isAttachedToLadder;
        storedInput = input;
        // The first attached input only places the hand in its starting state; no transition is
        // evaluated for it.
        if (input.isAttachedToLadder && !initialSetupDone)
        {
            initialSetupDone = true;
            HandleInitialAttach(thisJustAttached);
            return;
        }
        HandleEvent(ViewmodelEvent.InputReceived, thisCurrentlyAttached, otherAttached, thisJustAttached);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        // Animation ends pass no edges, plus this hand's last raw attach value as the level that
        // Climb checks.
        HandleEvent(ViewmodelEvent.AnimationCompleted, false, false, lastThisAttached);
    }

    void HandleInitialAttach(bool thisAttached)
    {
        // The left hand starts climbing if it is already attached, and otherwise waits in Idle.
        // The right hand always begins by pulling out its rib.
        if(hand == HandType.Left)
        {
            if (thisAttached)
            {
                UpdateState(RibViewmodelState.Climb);
            }
            else
            {
                UpdateState(RibViewmodelState.Idle);
            }
        }
        else
        {
            UpdateState(RibViewmodelState.PullOutRib);
        }
    }

    /// <summary>
    /// As the callers pass them, the second argument is the rising edge and the fourth is the raw
    /// attach level. The third is not read.
    /// </summary>
    void HandleEvent(ViewmodelEvent type, bool thisJustAttached, bool otherJustAttached, bool thisCurrentlyAttached)
    {   
        switch (state)
        {
            case RibViewmodelState.PullOutRib:
                if( type == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(RibViewmodelState.Idle);
                }
                break;
            case RibViewmodelState.Idle:
                if(type == ViewmodelEvent.InputReceived)
                {
                    // Idle waits for this hand to newly attach, then pushes the rib in.
                    if (thisJustAttached)
                    {
                        UpdateState(RibViewmodelState.PushInRib);
                    }
                }
                break;
            case RibViewmodelState.PushInRib:
                if (type == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(RibViewmodelState.Climb);
                }
                break;
            case RibViewmodelState.Climb:
                if (type == ViewmodelEvent.InputReceived)
                {
                    // Climb lasts while this hand stays attached. Letting go pulls the rib out.
                    if (!thisCurrentlyAttached)
                    {
                        UpdateState(RibViewmodelState.PullOutRib);
                    }
                }
                break;
            case RibViewmodelState.None:
                break;
            default:
                Debug.LogError("RibViewmodel in unknown state: " + state);
                break;
        }
    }

    void UpdateState(RibViewmodelState newState)
    {
        if (state == newState)
        {
            return;
        }
        state = newState;

        switch (newState)
        {
            case RibViewmodelState.PullOutRib:
                reversed = false;
                // Example: the fourth entry into PullOutRib makes stupidCounter 4 and calls
                // FinishViewmodel, after which animation 0 is still selected.
                stupidCounter++;
                if(stupidCounter >= 4)
                {
                    FinishViewmodel();
                }
                UpdateAnimationIndex(0);
                break;
            case RibViewmodelState.Idle:
                reversed = false;
                UpdateAnimationIndex(1);
                break;
            case RibViewmodelState.PushInRib:
                reversed = false;
                UpdateAnimationIndex(2);
                break;
            case RibViewmodelState.Climb:
                // Each entry into Climb fires the RibStab named action.
                CrossSceneActionHandler.Instance.InvokeNamedAction("RibStab");
                reversed = false;
                UpdateAnimationIndex(3);
                break;
            case RibViewmodelState.None:
                break;
            default:
                Debug.LogError("Attempting to update to unknown RibViewmodel state: " + newState);
                break;
        }
    }

    public override void Step()
    {
        // Frame 10 of the pull-out animation fires RibPull on every Step that finds the animation
        // on that frame.
        if(currentAnimationIndex == 0 && currentFrameIndex == 10)
        {

            CrossSceneActionHandler.Instance.InvokeNamedAction("RibPull");
        }

        if (state != RibViewmodelState.Climb)
        {
            base.Step();
            return;
        }
        
        if (!storedInput.isAttachedToLadder)
        {
            base.Step();
            return;
        }

        // The left hand reads ladderHand.x and the right hand reads ladderHand.y.
        float thumbX = (hand == HandType.Left) ? storedInput.ladderHand.x : storedInput.ladderHand.y;

        float reversedInput = 1f - thumbX;

        int frameCount = viewmodel.animations[currentAnimationIndex].animationFrames.Length;

        if (frameCount <= 1)
        {
            base.Step();
            return;
        }

        // Example: with 9 frames and a thumb value of 0.25, reversedInput is 0.75 and the target
        // is round(0.75 × 8) = 6. A thumb value of 1 gives frame 0.
        int targetFrame = Mathf.RoundToInt(reversedInput * (frameCount - 1));
        currentFrameIndex = Mathf.Clamp(targetFrame, 0, frameCount - 1);

        base.Step();

        // Set again after base.Step so that any frame advance it made is overwritten and the thumb
        // position alone picks the frame.
        currentFrameIndex = Mathf.Clamp(targetFrame, 0, frameCount - 1);
    }
}
