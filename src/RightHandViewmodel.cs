/*
 * Plays the right hand's walking animations: idle, a start-walk transition, a looping walk, and
 * the start-walk played backwards as stop-walk. Input and animation ends both reach HandleEvent,
 * which checks IsWalking against the latest stored input and asks UpdateState to switch.
 * UpdateState sets the animation index, direction and canInteract. Adding the viewmodel sets the
 * HandMenu_Speed speed adjuster to 1, creating it first if it is absent.
 */
using UnityEngine;

public class RightHandViewmodel : GrabsiumViewmodel
{


    public RightHandViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand) : base(controller, viewmodel, hand)
    {
    }

    enum RightHandViewmodelState
    {
        None,

        /// <summary>
        /// The index comments give animation indices. stopwalk reuses index 1, played in reverse.
        /// </summary>
        idle, // i = 0
        startwalk, // i = 1
        stopwalk,
        walking, // i = 2

    }

    RightHandViewmodelState state;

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
            // The first event of either kind settles the hand into idle.
            case RightHandViewmodelState.None:
                UpdateState(RightHandViewmodelState.idle);
                break;

            case RightHandViewmodelState.idle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if (IsWalking())
                    {
                        UpdateState(RightHandViewmodelState.startwalk);
                    }
                }
                break;

            case RightHandViewmodelState.startwalk:
                            // Either the start animation finishes into walking, or releasing the
                            // movement keys mid-start turns it into a reverse stop.
                            if(eventType == ViewmodelEvent.AnimationCompleted)
                            {
                                UpdateState(RightHandViewmodelState.walking);
                            }
                            if (eventType == ViewmodelEvent.InputReceived)
                            {
                                if (!IsWalking())
                                {
                                    UpdateState(RightHandViewmodelState.stopwalk);
                                }
                            }
                    break;
            case RightHandViewmodelState.stopwalk:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(RightHandViewmodelState.idle);
                }
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // Moving again during stop-walk switches back to startwalk before the stop
                    // animation ends.
                    if (IsWalking())
                    {
                        UpdateState(RightHandViewmodelState.startwalk);
                    }
                }
                break;
            case RightHandViewmodelState.walking:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if (!IsWalking())
                    {
                        UpdateState(RightHandViewmodelState.stopwalk);
                    }
                }
                break;
        }
    }

    bool IsWalking()
    {
        // Movement counts only on the ground: any of the four direction flags while isGrounded is
        // true. Input while not grounded returns false.
        if (storedInput.isGrounded)
        {
            if (storedInput.forward || storedInput.backward || storedInput.left || storedInput.right)
            {
                return true;
            }
        }
            return false;
    }

    void UpdateState(RightHandViewmodelState newState)
    {
        // canInteract is false only during startwalk. An unchanged state returns early, so the
        // current animation is not re-selected.
        if (state == newState) return;
        state = newState;

            switch (state)
            {
                case RightHandViewmodelState.idle:
                    reversed = false;
                    canInteract = true;
                    UpdateAnimationIndex(0);
                    break;
                case RightHandViewmodelState.startwalk:
                    reversed = false;
                    canInteract = false;
                    UpdateAnimationIndex(1);
                break;
                case RightHandViewmodelState.stopwalk:
                    reversed=true;
                    canInteract = true;
                    UpdateAnimationIndex(1);
                    break;
                case RightHandViewmodelState.walking:
                    reversed = false;
                    canInteract = true;
                    UpdateAnimationIndex(2);
                    break;
            }
    }

    public override void OnAdd()
    {
        base.OnAdd();
        if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
        {
            PlayerSpeed.AddAdjuster("HandMenu_Speed", 1f);
        }

        // The value is set even when the adjuster already exists, so a value left by another
        // viewmodel is replaced with 1.
        PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 1f);
    }

}
