/*
 * Drives one hand's viewmodel through a state machine fed by two triggers: new input and the end
 * of the current animation. RecieveInput stores the latest input and RequestNextAnimation reports
 * that a clip finished. Both go to HandleEvent, which picks a transition from the current state.
 * UpdateState then applies that state's effects: the canInteract flag, the reversed flag, the
 * animation index and, for interacting, the target interactable. The hover, key and click checks
 * all read storedInput, and the first event of either kind moves None to equipping.
 */
using UnityEngine;

public class UsableItemInteractViewmodel : GrabsiumViewmodel
{
    private UsableItemInteractViewmodelState state;
    /// <summary>
    /// keyNum is matched against the hovered interactable's key number in HasKeycode, and a value
    /// of 0 never matches unless input forces hover.
    /// </summary>
    public UsableItemInteractViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, int keyNum) : base(controller, viewmodel, hand)
    {

        this.keyNum = keyNum;
    }

    public override void RecieveInput(ViewmodelInput input)
    {
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    /// <summary>
    /// Interacting has no case here, so once it is reached, events leave the state unchanged.
    /// </summary>
    private void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            default:
                break;
            case UsableItemInteractViewmodelState.None:
                UpdateState(UsableItemInteractViewmodelState.equipping);
                break;
            case UsableItemInteractViewmodelState.equipping:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(UsableItemInteractViewmodelState.idle);
                }
                break;
            case UsableItemInteractViewmodelState.idle:

                // Starting a reach needs all three conditions: an input event, hovering, and a
                // matching key.
                if (eventType == ViewmodelEvent.InputReceived && IsHovering() && HasKeycode())
                {
                    UpdateState(UsableItemInteractViewmodelState.reaching);
                }
                break;
            case UsableItemInteractViewmodelState.reaching:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // A click lands here mid-reach and skips straight to interacting unless the
                    // viewmodel sets dontSkipHover. Losing hover instead plays the reach
                    // backwards.
                    if (ShouldInteract() && !viewmodel.dontSkipHover)
                    {
                        UpdateState(UsableItemInteractViewmodelState.interacting);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(UsableItemInteractViewmodelState.unreaching);
                    }
                }
                else if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(UsableItemInteractViewmodelState.reachidle);
                }

                break;
            case UsableItemInteractViewmodelState.unreaching:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // Hovering again during the reverse reach restarts the forward reach, and
                    // UpdateState clears reversed for it.
                    if (IsHovering())
                    {
                        UpdateState(UsableItemInteractViewmodelState.reaching);
                    }
                }
                else if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(UsableItemInteractViewmodelState.idle);
                }

                break;
            case UsableItemInteractViewmodelState.reachidle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // Unlike the reaching case, this ignores dontSkipHover because the reach has
                    // already finished.
                    if (ShouldInteract())
                    {
                        UpdateState(UsableItemInteractViewmodelState.interacting);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(UsableItemInteractViewmodelState.unreaching);
                    }
                }

                break;
        }
    }

    private void UpdateState(UsableItemInteractViewmodelState newState)
    {
        // Re-entering the current state returns early, so repeated events cause no side effects
        // such as re-issuing the animation index.
        if (state == newState)
        {
            return;
        }

        state = newState;
        // Only unreaching keeps reversed set, so it reuses clip 2 played backwards while every
        // other state plays forward.
        if (newState != UsableItemInteractViewmodelState.unreaching)
        {
            reversed = false;
        }

        switch (newState)
        {
            case UsableItemInteractViewmodelState.equipping:
                canInteract = false;
                UpdateAnimationIndex(0);
                break;
            case UsableItemInteractViewmodelState.idle:
                canInteract = false;
                UpdateAnimationIndex(1);
                break;
            case UsableItemInteractViewmodelState.reaching:
                canInteract = true;
                UpdateAnimationIndex(2);
                break;
            case UsableItemInteractViewmodelState.unreaching:
                canInteract = false;
                reversed = true;
                UpdateAnimationIndex(2);
                break;
            case UsableItemInteractViewmodelState.reachidle:
                canInteract = true;
                UpdateAnimationIndex(3);
                break;
            case UsableItemInteractViewmodelState.interacting:
                // The interactable is captured from the input present at the moment of the click.
                activeInteractable = storedInput.currentInteractable;
                canInteract = false;
                UpdateAnimationIndex(4);
                break;
            case UsableItemInteractViewmodelState.None:
                break;
            default:
                Debug.LogError("Viewmodel reached unknown state");
                break;
        }
    }
    private bool IsHovering()
    {
        // forceHover overrides both the viewmodel match and the hover flag.
        if (storedInput.forceHover)
        {
            return true;
        }
        // Input aimed at a different viewmodel counts as not hovering.
        if (storedInput.viewmodel != viewmodel)
        {
            return false;
        }

        return storedInput.isHovering;
    }

    private bool HasKeycode()
    {
        if (storedInput.forceHover)
        {
            return true;
        }
        Debug.Log($"viewmodel keynum is {storedInput.currentInteractable.GetKeyNum()} keynumwanted is {keyNum} bool is {storedInput.currentInteractable.GetKeyNum() != keyNum || keyNum == 0}");
        // For example, with keyNum 3, an interactable key of 3 passes and a key of 5 fails, while
        // a keyNum of 0 always fails.
        if (storedInput.currentInteractable.GetKeyNum() != keyNum || keyNum == 0)
        {
            return false;
        }

        return true;
    }
    private bool ShouldInteract()
    {
        // Unlike IsHovering, this has no forceHover bypass, so it needs both this viewmodel and a
        // click.
        if (storedInput.viewmodel != viewmodel)
        {
            return false;
        }

        return storedInput.interactClick;
    }

    /// <summary>
    /// None is the enum's default value, so a new instance begins there.
    /// </summary>
    private enum UsableItemInteractViewmodelState
    {
        None,
        equipping,
        idle,
        reaching,
        unreaching,
        reachidle,
        interacting,
    }
}
