/*
 * Plays a reach, hold and interact sequence for a hand while the input reports a hover that
 * concerns this viewmodel, and finishes the viewmodel when there is nothing to reach for. Stored
 * input from RecieveInput and completion signals from RequestNextAnimation feed HandleEvent.
 * UpdateState maps reaching to slot 0, unreaching to slot 0 reversed, looping to slot 1 and
 * interacting to slot 2. ShouldInteract and IsHovering decide whether an input concerns this
 * instance, with special rules for double viewmodels, the rope-pull collection and keynum
 * interactables.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Click-based viewmodel that handles interactions with environment objects.
/// This viewmodel activates when interactable objects are detected and handles
/// the animation sequence for reaching, interacting, and unreaching.
/// </summary>
public class ClickInteractViewmodel : GrabsiumViewmodel
{
    private enum ClickInteractViewmodelState
    {
        None,
        reaching,
        unreaching,
        looping,
        interacting
    }

    /// <summary>
    /// Starts at None, so the first event of either kind is handled by the default branch.
    /// </summary>
    private ClickInteractViewmodelState state = ClickInteractViewmodelState.None;

    public ClickInteractViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand) : base(controller, viewmodel, hand, 0)
    {
    }

    /// <summary>
    /// Every transition check reads storedInput, which is why the input is stored before the event
    /// is raised.
    /// </summary>
    public override void RecieveInput(ViewmodelInput input)
    {
        // Store the input
        storedInput = input;

        // Handle input received event
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        // Handle animation completion event
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    private void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            case ClickInteractViewmodelState.reaching:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // A click during the reach jumps straight to the interaction unless
                    // dontSkipHover is set; with it set, the click is ignored until the reach
                    // completes into looping.
                    if (ShouldInteract() && !viewmodel.dontSkipHover)
                    {
                        UpdateState(ClickInteractViewmodelState.interacting);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(ClickInteractViewmodelState.unreaching);
                    }
                }
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(ClickInteractViewmodelState.looping);
                }
                break;

            case ClickInteractViewmodelState.looping:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if (ShouldInteract())
                    {
                        UpdateState(ClickInteractViewmodelState.interacting);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(ClickInteractViewmodelState.unreaching);
                    }
                }
                break;

            case ClickInteractViewmodelState.unreaching:
                // Completion events are ignored while unreaching; hovering again restarts the
                // reach forwards.
                if (eventType == ViewmodelEvent.InputReceived && IsHovering())
                {
                    UpdateState(ClickInteractViewmodelState.reaching);
                }
                break;

            case ClickInteractViewmodelState.interacting:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    // The isExitAnimation flag on slot 2 decides whether the interaction ends the
                    // viewmodel or returns to the idle loop.
                    if (viewmodel.animations[2].isExitAnimation)
                    {
                        // If this is an exit animation, finish the viewmodel
                        FinishViewmodel();
                        break;
                    }
                    // Return to looping state after interaction
                    UpdateState(ClickInteractViewmodelState.looping);
                }
                break;

            default:
                // Initial state - start reaching if hovering, otherwise finish
                if (IsHovering())
                {
                    UpdateState(ClickInteractViewmodelState.reaching);
                }
                else
                {
                    FinishViewmodel();
                }
                break;
        }
    }

    /// <summary>
    /// For the rope-pull collection, or the collection connected to it, the interactable's
    /// flipflopper picks the hand: when set, only the left hand may interact, and when clear, only
    /// the right. Input aimed at another collection counts only if that collection is a double
    /// viewmodel connected to this one, or for keynum interactables on the DCIV_Grab collection
    /// when the controller does not already hold that keycode.
    /// </summary>
    private bool ShouldInteract()
    {
        bool isGrabbingViewmodel = viewmodel == ViewmodelIndex.GetViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.CIV_RopePull));
        bool isConnectedToGrabbingViewmodel = ViewmodelIndex.GetViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.CIV_RopePull)).connectedViewmodel == viewmodel;
        if((isGrabbingViewmodel || isConnectedToGrabbingViewmodel) && storedInput.currentInteractable != null)
        {
            if(hand == HandType.Right && storedInput.currentInteractable.flipflopper)
                return false;
            else if(hand == HandType.Left && !storedInput.currentInteractable.flipflopper)
                return false;
        }
            
        if (viewmodel != storedInput.viewmodel)
        {
            if (!(storedInput.viewmodel.isDoubleViewmodel && storedInput.viewmodel.connectedViewmodel == viewmodel))
            {
                
                if(CheckIfKeynum(storedInput.currentInteractable))
                {
                    if(GrabsiumViewmodelController.Instance.HasKeyNum(storedInput.keycode)) return false;
                    if(viewmodel.viewmodelID == Viewmodel.DCIV_Grab) return storedInput.interactClick;
                
                }
                return false;
            }
        }
        // Even for input aimed at this collection, a null interactable blocks interaction.
        if (storedInput.currentInteractable == null) return false;
        return storedInput.interactClick;
    }

    /// <summary>
    /// Uses the same routing as ShouldInteract without the rope-pull hand rule, and forceHover
    /// overrides all other checks.
    /// </summary>
    private bool IsHovering()
    {
        if (storedInput.forceHover) { return true;}
        if (viewmodel != storedInput.viewmodel)
        {
            if (!(storedInput.viewmodel.isDoubleViewmodel && storedInput.viewmodel.connectedViewmodel == viewmodel))
            {
                if(CheckIfKeynum(storedInput.currentInteractable))
                {
                    if(GrabsiumViewmodelController.Instance.HasKeyNum(storedInput.keycode)) return false;
                    if(viewmodel.viewmodelID == Viewmodel.DCIV_Grab) return storedInput.isHovering;
                }
                return false;
            }
        }
        return storedInput.isHovering;
    }

    /// <summary>
    /// Updates the state and plays the corresponding animation.
    /// </summary>
    private void UpdateState(ClickInteractViewmodelState newState)
    {
        if (state == newState) return;

        state = newState;

        switch (state)
        {
            case ClickInteractViewmodelState.reaching:
                reversed = false;
                // canInteract is true while reaching and looping, and false while unreaching or
                // mid-interaction.
                canInteract = true;
                UpdateAnimationIndex(0); // Reaching animation
                break;

            case ClickInteractViewmodelState.unreaching:
                reversed = true;
                canInteract = false;
                UpdateAnimationIndex(0); // Reversed reaching animation
                break;

            case ClickInteractViewmodelState.looping:
                reversed = false;
                canInteract = true;
                UpdateAnimationIndex(1); // Idle loop animation
                break;

            case ClickInteractViewmodelState.interacting:
                reversed = false;
                canInteract = false;
                // The target is captured when the interaction starts, so later hover changes don't
                // redirect it.
                activeInteractable = storedInput.currentInteractable;
                UpdateAnimationIndex(2); // Interaction animation
                break;
        }
    }
}
