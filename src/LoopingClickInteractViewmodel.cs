/*
 * Runs a click interaction whose middle clip loops until the game signals it to end: the hand
 * reaches while hovering, plays an interact clip on click, loops until the stored input carries
 * triggerLoopingCIV, and finishes after an end clip. Input and clip-end events go through
 * HandleEvent, which calls UpdateState to set reversed, canInteract, activeInteractable and the
 * clip. ShouldInteract and IsHovering also let input aimed at a connected double viewmodel count
 * here, with extra rules for the rope pull pair and for key-number viewmodels.
 */
using UnityEngine;
using static GrabsiumViewmodelController;

public class LoopingClickInteractViewmodel : GrabsiumViewmodel
{
    /// <summary>
    /// Clip indices: reaching 0 (reversed for unreaching), hovering 1, interacting 2, loopinteract
    /// 3, endinteract 4.
    /// </summary>
    private enum LoopingClickInteractViewmodelState
    { None, reaching, unreaching, hovering, interacting, loopinteract, endinteract}

    private LoopingClickInteractViewmodelState state;

    public LoopingClickInteractViewmodel(
        GrabsiumViewmodelController controller, 
        ViewmodelCollection viewmodel, 
        HandType hand)
    : base(controller, viewmodel, hand, 0)
    {
        
    }

    public override void RecieveInput(ViewmodelInput input)
    {
        // Stored before HandleEvent, since every check reads storedInput.
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    private void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            // In reaching and hovering the click is checked before hover loss, so a click still
            // interacts even if isHovering has just turned false.
            case LoopingClickInteractViewmodelState.reaching:
                {
                    if (eventType == ViewmodelEvent.AnimationCompleted)
                    {
                        UpdateState(LoopingClickInteractViewmodelState.hovering);
                    }
                    else if(eventType == ViewmodelEvent.InputReceived)
                    {
                        if (ShouldInteract())
                        {
                            UpdateState(LoopingClickInteractViewmodelState.interacting);
                        }
                        else if (!IsHovering())
                        {
                            UpdateState(LoopingClickInteractViewmodelState.unreaching);
                        }
                    }
                    break;
                }
            case LoopingClickInteractViewmodelState.hovering:
                {
                    if (eventType == ViewmodelEvent.InputReceived)
                    {
                        if (ShouldInteract())
                        {
                            UpdateState(LoopingClickInteractViewmodelState.interacting);
                        }
                        else if (!IsHovering())
                        {
                            UpdateState(LoopingClickInteractViewmodelState.unreaching);
                        }
                    }
                    break;
                }
            // unreaching waits only for hover to return; the end of its clip changes nothing.
            case LoopingClickInteractViewmodelState.unreaching:
                {
                    if (eventType == ViewmodelEvent.InputReceived)
                    {
                        if (IsHovering())
                        {
                            UpdateState(LoopingClickInteractViewmodelState.reaching);
                        }
                    }
                    break;
                }
            case LoopingClickInteractViewmodelState.interacting:
                {
                    
                    // Input is ignored while the interact clip plays; only the clip's end moves on
                    // to the loop.
                    if (eventType == ViewmodelEvent.AnimationCompleted)
                    {
                        UpdateState(LoopingClickInteractViewmodelState.loopinteract);
                    }
                    break;
                }
            case LoopingClickInteractViewmodelState.loopinteract:
                {
                    if (eventType == ViewmodelEvent.InputReceived)
                    {
                        // ShouldLoop returning true ends the loop and moves to the end clip.
                        if (ShouldLoop())
                        {
                            UpdateState(LoopingClickInteractViewmodelState.endinteract);
                        }
                    }
                    break;
                }
            case LoopingClickInteractViewmodelState.endinteract:
                {
                    if (eventType == ViewmodelEvent.AnimationCompleted)
                    {
                        FinishViewmodel();
                    }
                    break;
                }
            // Covers None, so the first event of either kind starts reaching.
            default:
                {
                    UpdateState(LoopingClickInteractViewmodelState.reaching);
                    break;
                }
        }
    }

    private bool ShouldInteract()
    {
       
        // Both flags compare against the registered CIV_RopePull viewmodel: isRopePull when this
        // is that viewmodel, isRopePullConnected when this is its connectedViewmodel.
        bool isRopePull = viewmodel == ViewmodelIndex.GetViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.CIV_RopePull));
        bool isRopePullConnected = ViewmodelIndex.GetViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.CIV_RopePull)).connectedViewmodel == viewmodel;

        //this code handles alternating hands that hit a rope interactable
        //isRopePull == this viewmodel is the principle viewmodel of a rope
        //isRopePullConnected == this viewmodel is connected to the principle rope viewmodel
        if ((isRopePull || isRopePullConnected) && storedInput.currentInteractable != null)
        {
            //if viewmodel is the rope pull viewmodel and hits the flipper, dont interact
            if (hand == HandType.Right)
            {
                // With a target present, the right hand of a rope pair takes only non-flipflopper
                // targets and the left hand only flipflopper ones, so the two hands split the
                // targets between them.
                if(storedInput.currentInteractable.flipflopper) { return false; }
            }
            //if viewmodel is the secondary rope viewmodel and it hits a non flipper, dont interact
            else if(hand == HandType.Left && !storedInput.currentInteractable.flipflopper)
            {
                return false;
            }
        }


        // Input for another viewmodel is accepted only when that viewmodel is a double viewmodel
        // connected to this one; otherwise the key-number rules below decide, and outside them the
        // answer is false.
        if (storedInput.viewmodel != viewmodel)
        {
            //allow hold interactions on double handed viewmodels
            if (!storedInput.viewmodel.isDoubleViewmodel || storedInput.viewmodel.connectedViewmodel != viewmodel)
            {
                //display viewmodels ( the key on the button, the screen number, etc )
                //separated so that specific hold interactions can disable them in the locked state
                if (CheckIfKeynum(storedInput.currentInteractable))
                {
                    //if we have the right keynum, override any behavior here so we display keynumber animation
                    if (GrabsiumViewmodelController.Instance.HasKeyNum(storedInput.keycode))
                    { return false; }

                    //loop in the lock state but only for the keypad
                    if(viewmodel.viewmodelID == Viewmodel.DCIV_Grab)
                    {
                        // Without the key, only the DCIV_Grab viewmodel passes the click through,
                        // so it can loop its locked animation; having the key, or being any other
                        // viewmodel, returns false.
                        return storedInput.interactClick;
                    }

                    //this is a keynum and we dont have the right one, 
                    return false;
                }

                return false;
            }
        }
            


        // For this viewmodel's own input, or a connected double viewmodel's, a click counts only
        // when there is a current interactable.
        if(storedInput.currentInteractable == null)
        {
            return false;
        }


        return storedInput.interactClick;
    }

    private bool IsHovering()
    { 
        // forceHover makes hovering true before any viewmodel matching.
        if(storedInput.forceHover)
        { return true; }

        // For input aimed at another viewmodel that is not a connected double viewmodel, every
        // path below returns false, whether or not the key number matches.
        if (storedInput.viewmodel != viewmodel)
        {
            //allow hold interactions on double handed viewmodels
            if (!storedInput.viewmodel.isDoubleViewmodel || storedInput.viewmodel.connectedViewmodel != viewmodel)
            {
                //display viewmodels ( the key on the button, the screen number, etc )
                //separated so that specific hold interactions can disable them in the locked state
                if (CheckIfKeynum(storedInput.currentInteractable))
                {
                    if (GrabsiumViewmodelController.Instance.HasKeyNum(storedInput.keycode))
                    {  }
                    return false;
                }
                return false;
            }
        }
       
        return storedInput.isHovering;
    }

    private bool ShouldLoop()
    {
        // When triggerLoopingCIV is set, the controller's setLoopingCIV(false) is called before
        // returning true; the current storedInput still holds true until the next input replaces
        // it.
        if (storedInput.triggerLoopingCIV)
        {
            GrabsiumViewmodelController.Instance.setLoopingCIV(false);
            return true;
        }
        return false;
    }
    private void UpdateState(LoopingClickInteractViewmodelState newState)
    {
        // Requests for the current state are ignored, so clips are not restarted.
        if (state != newState)
        {
            
            state = newState;
            switch (state)
            {

                case LoopingClickInteractViewmodelState.reaching:
                    {
                        reversed = false;
                        // canInteract is true only in reaching and hovering.
                        canInteract = true;
                        UpdateAnimationIndex(0);
                        break;
                    }
                case LoopingClickInteractViewmodelState.unreaching:
                    {
                        reversed = true;
                        canInteract = false;
                        UpdateAnimationIndex(0);
                        break;
                    }
                case LoopingClickInteractViewmodelState.hovering:
                    {
                        reversed=false;
                        canInteract = true;
                        UpdateAnimationIndex(1);
                        break;
                    }
                case LoopingClickInteractViewmodelState.interacting:
                    {
                        reversed = false;
                        canInteract = false;
                        // The target is captured at the click, so the rest of the interaction
                        // keeps it.
                        activeInteractable = storedInput.currentInteractable;
                        UpdateAnimationIndex(2);
                        break;
                    }
                case LoopingClickInteractViewmodelState.loopinteract:
                    {
                        reversed = false;
                        canInteract = false;;
                        UpdateAnimationIndex(3);
                        break;
                    }
                case LoopingClickInteractViewmodelState.endinteract:
                    {
                        reversed = false;
                        canInteract = false;
                        UpdateAnimationIndex(4);
                        break;
                    }
            }
        }
    }
}
