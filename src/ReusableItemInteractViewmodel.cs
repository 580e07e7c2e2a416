/*
 * Drives a held reusable item through a state machine: equip, idle, reach toward a hovered
 * interactable whose key number matches, then interact or do a final interact. RecieveInput and
 * RequestNextAnimation both feed HandleEvent, which picks a transition from the current state.
 * UpdateState then applies it by setting canInteract, reversed and the animation index. The latest
 * input is kept in storedInput, so every condition reads the last received input rather than the
 * event. For the candle viewmodel, the player's candle light is switched on at construction and
 * off in OnRemove.
 */
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;

public class ReusableItemInteractViewmodel : GrabsiumViewmodel
{
    /// <summary>
    /// Each state maps to one animation index in UpdateState. Unreaching replays the reach
    /// animation (index 2) backwards, and finalInteract uses index 5.
    /// </summary>
    enum ReusableItemInteractViewmodelState 
    {
        None,

        equipping,
        idle,
        reaching,
        unreaching,
        reachidle,
        interacting,
        finalInteract,
    }

    /// <summary>
    /// Starts at None, the enum default, so the first event of either kind moves the viewmodel to
    /// equipping.
    /// </summary>
    ReusableItemInteractViewmodelState state;
    /// <summary>
    /// keyNum is what HasKeycode compares against the hovered interactable's key number. A value of
    /// 0 never matches.
    /// </summary>
    public ReusableItemInteractViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, int keyNum) : base(controller, viewmodel, hand)
    {
        this.keyNum = keyNum;
        // Any exception from the candle light call is caught and logged, not just a missing
        // reference, so construction still completes.
        try
        {
            if (viewmodel.viewmodelID == Viewmodel.RIIV_Candle)
            {
                PlayerData.instace.SetCandleLight(true);
            }
        }
        catch 
        {
            Debug.LogError("PlayerData does not have a reference for candle light!!");
        }
    }

    public override void RecieveInput(ViewmodelInput input)
    {
        // Storing the input before handling the event matters, because every predicate below reads
        // storedInput and not the argument.
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    /// <summary>
    /// Mirrors the constructor by switching the candle light back off for the candle viewmodel.
    /// Failures are logged the same way.
    /// </summary>
    public override void OnRemove()
    {
        try
        {
            if (viewmodel.viewmodelID == Viewmodel.RIIV_Candle)
            {
                PlayerData.instace.SetCandleLight(false);
            }
        }
        catch
        {
            Debug.LogError("PlayerData does not have a reference for candle light!!");
        }
    }


    public override void RequestNextAnimation(int animIndex)
    {
        // The requested index is ignored. Only the fact that an animation finished is passed on,
        // as AnimationCompleted.
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            // The first event of any type starts the equip animation, even an input event.
            case ReusableItemInteractViewmodelState.None:
                UpdateState(ReusableItemInteractViewmodelState.equipping);
                break;
            case ReusableItemInteractViewmodelState.equipping:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(ReusableItemInteractViewmodelState.idle);
                }
                break;
            case ReusableItemInteractViewmodelState.idle:
                if (eventType == ViewmodelEvent.InputReceived)
                {  
                    // Reaching needs both a hover on this viewmodel and a matching non-zero key
                    // number, and is checked on input events only.
                    if(IsHovering() && HasKeycode())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.reaching);
                    }
                }
                break;
            case ReusableItemInteractViewmodelState.reaching:
                if(eventType == ViewmodelEvent.InputReceived)
                {
                    // Final interact is tested before plain interact because both need the same
                    // click. ShouldFinalInteract also calls RemoveReusable, so a click on a
                    // GenericInteractable makes that call before interacting is considered.
                    if (ShouldFinalInteract())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.finalInteract);
                    }
                    else if(ShouldInteract())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.interacting);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.unreaching);
                    }
                }
                else if(eventType == ViewmodelEvent.AnimationCompleted)
                {
                    // Once the reach animation ends, the hand holds in reachidle, which reacts to
                    // the same inputs as reaching.
                    UpdateState(ReusableItemInteractViewmodelState.reachidle);
                }
                break;
            case ReusableItemInteractViewmodelState.unreaching:
                if(eventType == ViewmodelEvent.InputReceived)
                {
                    // Hovering again during the reverse reach turns straight back into reaching,
                    // playing animation 2 forward.
                    if (IsHovering())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.reaching);
                    }
                }
                else if(eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(ReusableItemInteractViewmodelState.idle);
                }
                break;
            case ReusableItemInteractViewmodelState.reachidle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if(ShouldFinalInteract())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.finalInteract);
                    }
                    else if(ShouldInteract())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.interacting);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(ReusableItemInteractViewmodelState.unreaching);
                    }
                }
                break;
            case ReusableItemInteractViewmodelState.interacting:
                // Interacting ignores input until its animation ends, then returns to reachidle.
                // finalInteract has no case here, so events leave it in place.
                if(eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(ReusableItemInteractViewmodelState.reachidle);
                }
                break;
        }
    }


    void UpdateState(ReusableItemInteractViewmodelState newState)
    {
        // Returns early when the state is unchanged, so repeated requests do not re-select the
        // current animation.
        if (state == newState)
            return;

        state = newState;


        // reversed is cleared on every change except the change into unreaching, which sets it
        // again below.
        if (newState != ReusableItemInteractViewmodelState.unreaching)
        {
            reversed = false;
        }

        switch (newState)
        {
            case ReusableItemInteractViewmodelState.equipping:
                canInteract = false;
                UpdateAnimationIndex(0);
                break;
            case ReusableItemInteractViewmodelState.idle:
                canInteract = false;
                UpdateAnimationIndex(1);
                break;
            case ReusableItemInteractViewmodelState.reaching:
                // canInteract is true only in reaching and reachidle.
                canInteract = true;
                UpdateAnimationIndex(2);
                break;
            case ReusableItemInteractViewmodelState.unreaching:
                canInteract = false;
                reversed = true;
                UpdateAnimationIndex(2);
                break;
            case ReusableItemInteractViewmodelState.reachidle:
                canInteract = true;
                UpdateAnimationIndex(3);
                break;
            case ReusableItemInteractViewmodelState.interacting:
                // The interactable is captured at the moment of the transition, from the latest
                // stored input.
                activeInteractable = storedInput.currentInteractable;
                canInteract = false;
                UpdateAnimationIndex(4);
                break;
            case ReusableItemInteractViewmodelState.finalInteract:
                activeInteractable = storedInput.currentInteractable;
                canInteract = false;
                UpdateAnimationIndex(5);
                break;
            case ReusableItemInteractViewmodelState.None:
                break;
            default:
                Debug.LogError("Viewmodel reached unknown state");
                break;
        }
    }

    bool IsHovering()
    {
        // Input aimed at a different viewmodel counts as not hovering, whatever its isHovering
        // flag says.
        if(storedInput.viewmodel != viewmodel)
        {
            return false;
        }
        return storedInput.isHovering;
    }

    bool HasKeycode()
    {
        // Example: keyNum 3 with an interactable reporting 3 returns true. keyNum 0 returns false
        // whatever the interactable reports.
        if (storedInput.currentInteractable.GetKeyNum() != keyNum || keyNum == 0)
        {
            return false;
        }
        return true;
    }

    bool ShouldInteract()
    {
        if (storedInput.viewmodel != viewmodel)
        {
            return false;
        }

        return storedInput.interactClick;
    }

    /// <summary>
    /// Returns true only when a click on this viewmodel targets a GenericInteractable whose
    /// RemoveReusable returns true. Any other interactable type yields false, leaving
    /// ShouldInteract to decide.
    /// </summary>
    bool ShouldFinalInteract()
    {
        if (ShouldInteract())
        {
            if (storedInput.currentInteractable is GenericInteractable val)
            {
                return val.RemoveReusable();
            }
        }
        return false;
    }
}
