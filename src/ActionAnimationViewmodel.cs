/*
 * Drives a hand viewmodel through a small state machine. It plays an equip animation, then holds
 * an idle or walking loop while this hand's action loop flag in the input stays set, and plays the
 * equip backwards to leave. Input arrives through RecieveInput, which stores it and raises an
 * input event, and animation completion arrives through RequestNextAnimation. Both feed
 * HandleEvent, which picks the transition for the current state. UpdateState then sets reversed,
 * canInteract and the animation slot, and FinishViewmodel runs once the reversed equip completes.
 */
using UnityEngine;

/// <summary>
/// Action Animation viewmodel for continuous action animations.
/// Used for viewmodels that play an animation while an action is held.
/// </summary>
public class ActionAnimationViewmodel : GrabsiumViewmodel
{
    /// <summary>
    /// None is the starting value and is handled by the default branch of HandleEvent.
    /// </summary>
    private enum ActionViewmodelState
    {
        None,
        Equipping,
        Idling,
        Unequipping,
        walking
    }

    /// <summary>
    /// Starting at None means the first input event begins the equip.
    /// </summary>
    private ActionViewmodelState state = ActionViewmodelState.None;

    public ActionAnimationViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand) : base(controller, viewmodel, hand, 0)
    {
    }

    /// <summary>
    /// Stored before the event is raised because every transition check reads storedInput;
    /// completion events reuse the last stored input.
    /// </summary>
    public override void RecieveInput(ViewmodelInput input)
    {
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    /// <summary>
    /// animIndex is ignored; any finished animation counts as a generic completion event for the
    /// current state.
    /// </summary>
    public override void RequestNextAnimation(int animIndex)
    {
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    /// <summary>
    /// Each instance checks only its own hand's loop flag: a right-hand instance reads
    /// actionAnimLoopRight and a left-hand one reads actionAnimLoopLeft.
    /// </summary>
    private void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            case ActionViewmodelState.Equipping:
                // Finishing the equip moves to the idle loop, while clearing the loop flag
                // mid-equip reverses straight into the unequip.
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(ActionViewmodelState.Idling);
                }
                else if (eventType == ViewmodelEvent.InputReceived &&
                         ((!storedInput.actionAnimLoopRight && hand == HandType.Right) || 
                          (!storedInput.actionAnimLoopLeft && hand == HandType.Left)))
                {
                    UpdateState(ActionViewmodelState.Unequipping);
                }
                break;

            // Releasing the flag takes precedence over walking, and walking is checked on
            // completion events as well as input events.
            case ActionViewmodelState.Idling:
                if (eventType == ViewmodelEvent.InputReceived &&
                    ((!storedInput.actionAnimLoopRight && hand == HandType.Right) || 
                     (!storedInput.actionAnimLoopLeft && hand == HandType.Left)))
                {
                    UpdateState(ActionViewmodelState.Unequipping);
                }
                else if (walking())
                {
                    UpdateState(ActionViewmodelState.walking);
                }
                break;

            // If the loop flag is set again while unequipping, the equip plays forwards again;
            // only completion of the reversed equip ends the viewmodel.
            case ActionViewmodelState.Unequipping:
                if (eventType == ViewmodelEvent.InputReceived &&
                    ((storedInput.actionAnimLoopRight && hand == HandType.Right) || 
                     (storedInput.actionAnimLoopLeft && hand == HandType.Left)))
                {
                    UpdateState(ActionViewmodelState.Equipping);
                }
                else if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    FinishViewmodel();
                }
                break;
            // The right-hand instance exits on an animation completion with its flag clear, while
            // the left-hand instance exits on an input event with its flag clear.
            case ActionViewmodelState.walking:
                if ((eventType == ViewmodelEvent.AnimationCompleted && !storedInput.actionAnimLoopRight && hand == HandType.Right) ||
                (eventType == ViewmodelEvent.InputReceived && !storedInput.actionAnimLoopLeft && hand == HandType.Left))
                {
                    UpdateState(ActionViewmodelState.Unequipping);
                }
                else if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    if (!walking()) UpdateState(ActionViewmodelState.Idling);
                    break;
                    
                }
                else
                {
                    // For the right hand, state changes here only on the action frame of animation
                    // slot 2: it exits there if the flag is clear, or drops to idle if movement
                    // stopped. This reads animations[2], so the collection needs at least three
                    // animations.
                    if ((currentFrameIndex == viewmodel.animations[2].actionFrameIndex && !storedInput.actionAnimLoopRight && hand == HandType.Right) ||
            (eventType == ViewmodelEvent.InputReceived && !storedInput.actionAnimLoopLeft && hand == HandType.Left))
                    {
                        UpdateState(ActionViewmodelState.Unequipping);
                    }
                    else if (currentFrameIndex == viewmodel.animations[2].actionFrameIndex && !walking()) UpdateState(ActionViewmodelState.Idling);
                    break;
                }
                break;


            // In None, only an input event starts the equip; completion events are ignored.
            default:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    UpdateState(ActionViewmodelState.Equipping);
                }
                break;
        }
    }

    /// <summary>
    /// The early return stops a repeated request for the same state from restarting its animation.
    /// </summary>
    private void UpdateState(ActionViewmodelState newState)
    {
        if (state == newState) return;
        state = newState;

        switch (state)
        {
            // Slot mapping: 0 is equip, 1 is idle and 2 is walking; unequip reuses slot 0.
            case ActionViewmodelState.Equipping:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(0);
                break;

            case ActionViewmodelState.Idling:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(1);
                break;

            // reversed set to true plays slot 0 backwards, so the unequip is the equip in reverse.
            case ActionViewmodelState.Unequipping:
                reversed = true;
                canInteract = false;
                UpdateAnimationIndex(0);
                break;
            case ActionViewmodelState.walking:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(2);
                break;
        }
    }

    /// <summary>
    /// Returns true only when the collection enables AAVwalk and at least one of the four movement
    /// flags in storedInput is set.
    /// </summary>
    private  bool walking()
    {
        if (!viewmodel.AAVwalk) return false;
        if (storedInput.forward)
        {
            
            return true;
        }
        else if (storedInput.backward)
        {
            
            return true;
        }
        else if (storedInput.right)
        {
            
            return true;
        }
        else if (storedInput.left)
        {
            
            return true;
        }

        return false;
    }


}
