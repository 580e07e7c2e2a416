/*
 * Controls the stigmata hand-menu viewmodel, with equip, unequip (the equip animation reversed),
 * idle and forced-unequip states. HandleEvent gives a set forceUnequip flag priority over
 * everything, then a right click, then the per-state rules. UpdateState applies the animation
 * index, direction and hand-menu side effects. OnAdd enables Stigmata, sets the HandMenu_Speed
 * adjuster to 0.8 and fires OnStigmataActive; OnRemove reverses each of these. skipEquip lets a
 * new instance start directly in Idle.
 */
using UnityEngine;

public class StigmataViewmodel : GrabsiumViewmodel
{
    private bool skipEquip;
    /// <summary>
    /// Once true, every later event requests the forceUnequip state.
    /// </summary>
    private bool forceUnequip;
    public StigmataViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, bool skipEquip = false) : base(controller, viewmodel, hand)
    {
        this.skipEquip = skipEquip;
    }

    enum StigmataViewmodelState
    {
        None,

        Equip, // 0
        Unequip,

        Idle, // 1

        forceUnequip // 2
    }

    StigmataViewmodelState state;
    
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
    /// Switches to the forced-unequip animation at once and sets the flag so later events keep it
    /// there.
    /// </summary>
    public void ForceUnequip()
    {
        UpdateState(StigmataViewmodelState.forceUnequip);
        forceUnequip = true;
    }
    void HandleEvent(ViewmodelEvent eventType)
    {
        if (forceUnequip)
        {
            UpdateState(StigmataViewmodelState.forceUnequip);
            return;
        }

        // A right click sets the flag and starts the reverse equip. Because the flag is now set,
        // the next event moves on to forceUnequip.
        if(eventType == ViewmodelEvent.InputReceived && storedInput.rightClick)
        {
            forceUnequip = true;
            UpdateState(StigmataViewmodelState.Unequip);
            return;
        }

        switch (state)
        {
            case StigmataViewmodelState.None:
                // With skipEquip, the first event goes straight to Idle, which also disables the
                // hand menu.
                if (skipEquip)
                {
                    UpdateState(StigmataViewmodelState.Idle);
                    return;
                }
                UpdateState(StigmataViewmodelState.Equip);
                break;

            case StigmataViewmodelState.Equip:
                if(eventType == ViewmodelEvent.InputReceived)
                {
                    //be able to interrupt
                    if (storedInput.interact && !hasInteractable())
                    {
                        // Interrupting is allowed only in the first half. With 12 frames, frames 0
                        // to 5 qualify, because 12 / 2 is 6 in integer division.
                        if(currentFrameIndex < anim.animationFrames.Length / 2)
                        {
                            UpdateState(StigmataViewmodelState.Unequip);
                        }
                    }
                }

                if(eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(StigmataViewmodelState.Idle);
                }
                break;

            case StigmataViewmodelState.Unequip:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    forceUnequip = false;
                }
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    //be able to interrupt
                    if (!storedInput.interact && currentFrameIndex > anim.animationFrames.Length / 2 || hasInteractable())
                    {
                        UpdateState(StigmataViewmodelState.Equip);
                    }
                }
                break;

            case StigmataViewmodelState.Idle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // triggeringHandMenu while idle plays the equip animation backwards.
                    if (storedInput.triggeringHandMenu)
                    {
                        UpdateState(StigmataViewmodelState.Unequip);
                    }
                }
                break;
        }
    }

    void UpdateState(StigmataViewmodelState newState)
    {
        if (state == newState) return;
        state = newState;

        switch (state)
        {
            case StigmataViewmodelState.Equip:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(0);
                break;

            case StigmataViewmodelState.Unequip:
                reversed = true;
                canInteract = false;
                UpdateAnimationIndex(0);
                break;

            case StigmataViewmodelState.Idle:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(1);
                // Reaching Idle disables the hand menu through the controller singleton.
                GrabsiumViewmodelController.Instance.DisableHandMenu();
                break;
            case StigmataViewmodelState.forceUnequip:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(2);
                // Sets forceUnqeuip on the player's hand menu controller; OnRemove clears it
                // again.
                PlayerData.instace.handMenuController.forceUnqeuip = true;
                GrabsiumViewmodelController.Instance.DisableHandMenu();
                break;
            case StigmataViewmodelState.None:
                break;
            default:
                Debug.LogError("StigmataViewmodel reached unknown state");
                break;
        }
    }
    bool hasInteractable()
    {
        // True whenever the latest input reports hovering, without checking which viewmodel the
        // input targets.
        if (storedInput.isHovering)
        {
            return true;
        }
        return false;
    }

    public override void OnAdd()
    {
        Stigmata.Enable();
        if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
        {
            PlayerSpeed.AddAdjuster("HandMenu_Speed", .8f);
        }

        PlayerSpeed.SetAdjusterValue("HandMenu_Speed", .8f);
        if(CrossSceneActionHandler.Instance != null)
        {
            CrossSceneActionHandler.Instance.InvokeNamedAction("OnStigmataActive");
        }
    }

    public override void OnRemove()
    {

        if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
        {
            PlayerSpeed.AddAdjuster("HandMenu_Speed", 1f);
        }
        PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 1f);


        // Animation index 2 is the forced-unequip animation, so removal during it also removes the
        // hand-menu viewmodel from the controller's queue.
        if (currentAnimationIndex == 2)
        {
            GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu), false);
        }

        Stigmata.Disable();
        PlayerData.instace.handMenuController.forceUnqeuip = false;
        if (CrossSceneActionHandler.Instance != null)
        {
            CrossSceneActionHandler.Instance?.InvokeNamedAction("OnStigmataDeactive");
        }
    }
}
