/*
 * Shows swimming arms that equip when swimming starts, loop an idle stroke, and unequip and finish
 * when swimming stops. HandleEvent reads the latest stored input. isSwimming chooses its signal by
 * whether the controller holds the crouch-swim viewmodel. In idle the stroke is paused when no
 * movement key is held and reversed when moving only backward. UpdateState sets the animation
 * index and direction and unpauses for each state it handles, and OnRemove unpauses too.
 */
using UnityEngine;

public class SwimViewmodel : GrabsiumViewmodel
{
    enum SwimViewmodelState
    {
        None,

        equipping, // 0
        unequipping, // 0
        idle, // 1
        SwimForward,
        SwimForwardReverse,
        SwimSurfaceIdle,
        SwimSurfaceForward,
        SwimSurfaceForwardReverse,
    }

    SwimViewmodelState state;

    public override void OnRemove()
    {
        // Clears any pause set in idle before the viewmodel goes away.
        UnPauseViewmodel();
    }

    /// <summary>
    /// keyNum defaults to 0 and is passed through to the base constructor.
    /// </summary>
    public SwimViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, int keyNum = 0) : base(controller, viewmodel, hand, keyNum)
    {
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

    void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            case SwimViewmodelState.None:
                UpdateState(SwimViewmodelState.equipping);
                break;
            case SwimViewmodelState.equipping:
                // Leaving the water during the equip animation turns it into an unequip, which is
                // the same animation played backwards.
                if(eventType == ViewmodelEvent.InputReceived)
                {
                    if (!isSwimming())
                    {
                        UpdateState(SwimViewmodelState.unequipping);
                    }
                }
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(SwimViewmodelState.idle);
                    break;
                }
                break;
            case SwimViewmodelState.idle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if (!isSwimming())
                    {
                        UpdateState(SwimViewmodelState.unequipping);
                        break;
                    }
                    // The stroke is paused while no direction key is held and resumed as soon as
                    // one is. Direction is re-evaluated on every input while moving.
                    if (!IsWalking())
                    {
                        PauseViewmodel();
                    }
                    else
                    {
                        UnPauseViewmodel();

                        // Example: backward and forward held together count as forward, so
                        // reversed stays false.
                        if (isWalkingBackwards())
                        {
                            reversed = true;
                        }
                        else
                        {
                            reversed = false;
                        }
                    }
                }
                break;
            case SwimViewmodelState.unequipping:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if (isSwimming())
                    {
                        UpdateState(SwimViewmodelState.equipping);
                    }
                }
                else if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    // A completed unequip removes the viewmodel through FinishViewmodel.
                    FinishViewmodel();
                }
                break;
            case SwimViewmodelState.SwimForward:
                break;
            case SwimViewmodelState.SwimForwardReverse:
                break;
            case SwimViewmodelState.SwimSurfaceIdle:
                break;
            case SwimViewmodelState.SwimSurfaceForward:
                break;
            case SwimViewmodelState.SwimSurfaceForwardReverse:
                break;
        }
    }
    bool isSwimming()
    {
        // While the crouch-swim viewmodel is held, actionAnimLoopRight is used instead of
        // isSwimming.
        if (GrabsiumViewmodelController.Instance.HasViewmodel(ViewmodelIndex.GetViewmodelConstant(Viewmodel.SWIM_Crouch)))
        {
            return storedInput.actionAnimLoopRight;
        }
        else
        {
            return storedInput.isSwimming;
        }

    }

    /// <summary>
    /// This check ignores isGrounded; any direction flag counts.
    /// </summary>
    bool IsWalking()
    {
        if (storedInput.forward || storedInput.backward || storedInput.left || storedInput.right)
        {
            return true;
        }
        return false;
    }

    bool isWalkingBackwards()
    {
        if (storedInput.backward && !storedInput.forward)
        {
            return true;
        }
        return false;
    }

    void UpdateState(SwimViewmodelState newState)
    {
        if (state == newState)
            return;

        state = newState;
        

        // The general rule reverses unequipping and the two reverse swim states. The cases below
        // then set reversed again for the three states they handle.
        if(newState == SwimViewmodelState.unequipping || newState == SwimViewmodelState.SwimSurfaceForwardReverse || newState == SwimViewmodelState.SwimForwardReverse)
        {
            reversed = true;
        }
        else
        {
            reversed= false;
        }

        switch (state)
        {
            // Each handled state unpauses, so a pause from idle does not carry into the next
            // animation.
            case SwimViewmodelState.equipping:
                UnPauseViewmodel();
                reversed = false;
                UpdateAnimationIndex(0);
                break;
            case SwimViewmodelState.unequipping:
                reversed = true;
                UnPauseViewmodel();
                UpdateAnimationIndex(0);
                break;
            case SwimViewmodelState.idle:
                reversed = false;
                UnPauseViewmodel();
                UpdateAnimationIndex(1);
                break;
        }
    }
}
