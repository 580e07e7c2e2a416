/*
 * Drives one hand's viewmodel through reach, hold and release animations for an interactable that
 * must be held down. RecieveInput stores the latest input and RequestNextAnimation reports the end
 * of a clip; both feed HandleEvent, which picks the next state from the current one, and
 * UpdateState plays the matching clip. The helper checks read storedInput, so the input must be
 * stored before HandleEvent runs. activeInteractable is set on entering Hold and cleared on
 * entering ReachIdle.
 */
using UnityEngine;
using static GrabsiumViewmodelController;

public class HoldInteractViewmodel : GrabsiumViewmodel
{
    /// <summary>
    /// States map to clips in UpdateState: Reach and UnReach share clip 0, ReachIdle uses 1, Hold
    /// and UnHold share 2, and Holdidle uses 3; the two Un states play their clip reversed.
    /// </summary>
    enum HoldInteractViewmodelState
    { None, Reach, UnReach, ReachIdle, Hold, UnHold, Holdidle }

    private HoldInteractViewmodelState state;

    public HoldInteractViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, int keyNum=0) 
    : base (controller,viewmodel,hand,keyNum)
    {
    }
    public override void RecieveInput(ViewmodelInput input)
    {
        // Stored first because every check that HandleEvent makes reads storedInput.
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        // The finished clip's index is not used; the current state alone decides what follows.
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    private void HandleEvent(ViewmodelEvent type)
    {
        switch (state)
        {
            // Any first event, input or clip end, starts the reach.
            case HoldInteractViewmodelState.None:
                {
                    UpdateState(HoldInteractViewmodelState.Reach);
                    break;
                }

            case HoldInteractViewmodelState.Reach:
                {
                    // Hover loss is checked before the click, so a click arriving with isHovering
                    // false reverses the reach instead of grabbing.
                    if(type == ViewmodelEvent.InputReceived)
                    {
                        if (!IsHovering())
                        {
                            UpdateState(HoldInteractViewmodelState.UnReach);
                        }
                        else if (ShouldInteract())
                        {
                            UpdateState(HoldInteractViewmodelState.Hold);
                        }
                    }
                    else if (type == ViewmodelEvent.AnimationCompleted)
                    {
                        UpdateState(HoldInteractViewmodelState.ReachIdle);
                    }
                    break;
                }
            case HoldInteractViewmodelState.UnReach:
                {
                    // UnReach reacts only to input, so after its reversed clip ends the state
                    // stays UnReach until hovering resumes.
                    if(type == ViewmodelEvent.InputReceived)
                    {
                        if (IsHovering())
                        {
                            UpdateState(HoldInteractViewmodelState.Reach);
                        }
                    }
                    break;
                }
            case HoldInteractViewmodelState.ReachIdle:
                {
                    if(type == ViewmodelEvent.InputReceived)
                    {
                        if (!IsHovering())
                        {
                            UpdateState(HoldInteractViewmodelState.UnReach);
                        }
                        else if (ShouldInteract())
                        {
                            UpdateState(HoldInteractViewmodelState.Hold);
                        }
                    }
                    break;
                }
            case HoldInteractViewmodelState.Hold:
                {
                    if (type == ViewmodelEvent.InputReceived)
                    {
                        // Hold is entered on interactClick but kept on interact, so the hold lasts
                        // only while interact stays true.
                        if (!Holding())
                        {
                            UpdateState(HoldInteractViewmodelState.UnHold);
                        }
                    }
                    else if (type == ViewmodelEvent.AnimationCompleted)
                    {
                        UpdateState(HoldInteractViewmodelState.Holdidle);
                    }
                    break;
                }
            case HoldInteractViewmodelState.UnHold:
                {
                    if (type == ViewmodelEvent.InputReceived)
                    {
                        // A renewed hold during the release also needs hover; a finished release
                        // returns to ReachIdle, which clears activeInteractable.
                        if (Holding() && IsHovering())
                        {
                            UpdateState(HoldInteractViewmodelState.Hold);
                        }
                    }
                    else if (type == ViewmodelEvent.AnimationCompleted)
                    {
                        UpdateState(HoldInteractViewmodelState.ReachIdle);
                    }
                    break;
                }
            case HoldInteractViewmodelState.Holdidle:
                {
                    if (type == ViewmodelEvent.InputReceived)
                    {
                        // Releasing and ForceCancel both reverse into UnHold; see ForceCancel for
                        // when it returns true.
                        if (!Holding())
                        {
                            UpdateState(HoldInteractViewmodelState.UnHold);
                        }
                        else if (ForceCancel()) //if interactale forces us to not be holding
                        { 
                            UpdateState(HoldInteractViewmodelState.UnHold);
                        }
                    }
                    break;
                }
        }
    }

    private void UpdateState(HoldInteractViewmodelState newState)
    {
        // Re-entering the current state does nothing, so repeated inputs do not restart a clip.
        if (state == newState)
        { return; }

        state = newState;
        // Every state except UnReach and UnHold plays forward; those two set reversed to true
        // below.
        if(state != HoldInteractViewmodelState.UnReach && state != HoldInteractViewmodelState.UnHold) reversed = false;

        switch (state)
        {
            case HoldInteractViewmodelState.Reach:
                {
                    UpdateAnimationIndex(0);
                    break;
                }
            case HoldInteractViewmodelState.UnReach:
                {
                    reversed = true;
                    UpdateAnimationIndex(0);
                    break;
                }
            case HoldInteractViewmodelState.ReachIdle:
                {
                    activeInteractable = null;
                    UpdateAnimationIndex(1);
                    break;
                }
            case HoldInteractViewmodelState.Hold:
                {
                    // Captures the target from the input that triggered the hold, so later checks
                    // use it even after the hover target changes.
                    activeInteractable = storedInput.currentInteractable;
                    UpdateAnimationIndex(2);
                    break;
                }
            case HoldInteractViewmodelState.UnHold:
                {
                    reversed = true;
                    UpdateAnimationIndex(2);
                    break;
                }
            case HoldInteractViewmodelState.Holdidle:
                {
                    UpdateAnimationIndex(3);
                    break;
                }

        }

    }

    /// <summary>
    /// Input aimed at another viewmodel collection counts as not hovering; ShouldInteract and
    /// Holding use the same guard.
    /// </summary>
    private bool IsHovering()
    {
        if(storedInput.viewmodel != viewmodel)
        { return false; }
        return storedInput.isHovering;
    }

    private bool ShouldInteract()
    {
        if (storedInput.viewmodel != viewmodel)
        { return false; }
        return storedInput.interactClick;
    }

    private bool Holding()
    {
        if(storedInput.viewmodel!= viewmodel)
        { return false; }
        return storedInput.interact;
    }

    /// <summary>
    /// True when there is no active interactable or it is not a HoldInteractable, so in Holdidle
    /// such a hold ends on the next input; for a HoldInteractable its forceCancel field decides.
    /// </summary>
    private bool ForceCancel()
    {
        if(activeInteractable != null)
        {
            if(activeInteractable is HoldInteractable holdInteractable)
            {
                return holdInteractable.forceCancel;
            }
        }
        return true;
    }



}
