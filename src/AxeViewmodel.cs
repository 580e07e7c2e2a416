/*
 * Runs an axe hand viewmodel as a state machine: equip, idle, reach toward a hovered target, hold,
 * attack, and a forced unequip that ends the viewmodel. Stored input from RecieveInput and
 * completion signals from RequestNextAnimation both go through HandleEvent, where a right click on
 * any input forces the unequip before the state is checked. UpdateState maps states to slots: 0
 * equip, 1 idle, 2 reach, 3 reach hold, 4 attack, 5 forced unequip. OnAdd and OnRemove set the
 * "HandMenu_Speed" adjuster to 0.8 while added and 1 after removal, and OnRemove clears the hand
 * menu controller's force-unequip flag.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Axe viewmodel for attacking interactables.
/// Handles equip, reach, attack and forced unequip animations.
/// </summary>
public class AxeViewmodel : GrabsiumViewmodel
{
    private enum AxeViewmodelState
    {
        None,
        equipping,
        idle,
        reach,
        unreach,
        reachidle,
        attack,
        unequipping,
        reversedEquip,
        forcedUnqeuip,
    }

    /// <summary>
    /// Starts at None, so the first event of either kind picks the opening state.
    /// </summary>
    private AxeViewmodelState state = AxeViewmodelState.None;
    private float lastRandomIndex;
    /// <summary>
    /// When true, the first event goes straight to idle without playing the equip animation.
    /// </summary>
    private bool skipEquip;
    private bool hasInteracted;
    /// <summary>
    /// Set when the forced unequip starts and cleared when its animation completes.
    /// </summary>
    private bool forceUnequip;

    /// <summary>
    /// Lets outside code trigger the same forced unequip that a right click does.
    /// </summary>
    public void ForceUnequip()
    {
        forceUnequip = true;
        UpdateState(AxeViewmodelState.forcedUnqeuip);
    }

    public AxeViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, bool skipEquip = false) : base(controller, viewmodel, hand, 0)
    {
        this.skipEquip = skipEquip;
    }

    /// <summary>
    /// Stored first because the right-click check and every state check read storedInput.
    /// </summary>
    public override void RecieveInput(ViewmodelInput input)
    {
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    /// <summary>
    /// animIndex is ignored; every completion is handled according to the current state.
    /// </summary>
    public override void RequestNextAnimation(int animIndex)
    {
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    private void HandleEvent(ViewmodelEvent eventType)
    {
        // Checked on every input in every state, including during the forced unequip;
        // UpdateState's early return keeps repeated right clicks from restarting slot 5.
        if (eventType == ViewmodelEvent.InputReceived && storedInput.rightClick)
        {
            forceUnequip = true;
            UpdateState(AxeViewmodelState.forcedUnqeuip);
            return;
        }

        switch (state)
        {
            // In None, the first event only chooses between idle and equip; no other condition is
            // checked on that call.
            case AxeViewmodelState.None:
                if (skipEquip)
                {
                    UpdateState(AxeViewmodelState.idle);
                }
                else
                {
                    UpdateState(AxeViewmodelState.equipping);
                }
                break;

            case AxeViewmodelState.equipping:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // Pressing interact with nothing hovered during the first half of the equip
                    // plays it backwards. For a 10-frame equip, 10 / 2 is 5 in integer division,
                    // so frames 0 to 4 qualify.
                    if (storedInput.interact && !hasInteractable() && currentFrameIndex < anim.animationFrames.Length / 2)
                    {
                        UpdateState(AxeViewmodelState.reversedEquip);
                    }
                }
                else if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(AxeViewmodelState.idle);
                }
                break;

            case AxeViewmodelState.idle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // Opening the hand menu from idle reverses the equip.
                    if (storedInput.triggeringHandMenu)
                    {
                        UpdateState(AxeViewmodelState.reversedEquip);
                    }
                    else if (IsHovering())
                    {
                        UpdateState(AxeViewmodelState.reach);
                    }
                }
                break;

            case AxeViewmodelState.reach:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(AxeViewmodelState.reachidle);
                }
                else if (eventType == ViewmodelEvent.InputReceived)
                {
                    // An interact click can start the attack before the reach animation finishes.
                    if (ShouldInteract())
                    {
                        UpdateState(AxeViewmodelState.attack);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(AxeViewmodelState.unreach);
                    }
                }
                break;

            case AxeViewmodelState.unreach:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    UpdateState(AxeViewmodelState.idle);
                }
                else if (eventType == ViewmodelEvent.InputReceived && IsHovering())
                {
                    UpdateState(AxeViewmodelState.reach);
                }
                break;

            case AxeViewmodelState.reachidle:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    if (ShouldInteract())
                    {
                        UpdateState(AxeViewmodelState.attack);
                    }
                    else if (!IsHovering())
                    {
                        UpdateState(AxeViewmodelState.unreach);
                    }
                }
                break;

            // Input is ignored during the attack; on completion it returns to the reach hold, not
            // to idle.
            case AxeViewmodelState.attack:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    hasInteracted = true;
                    UpdateState(AxeViewmodelState.reachidle);
                }
                break;

            case AxeViewmodelState.reversedEquip:
                if (eventType == ViewmodelEvent.InputReceived)
                {
                    // Turns forward again once interact is released past the halfway frame, or as
                    // soon as anything is hovered; completion events are ignored in this state.
                    if ((!storedInput.interact && currentFrameIndex > anim.animationFrames.Length / 2) || hasInteractable())
                    {
                        UpdateState(AxeViewmodelState.equipping);
                    }
                }
                break;

            // Only completion of slot 5 clears the flag and finishes the viewmodel.
            case AxeViewmodelState.forcedUnqeuip:
                if (eventType == ViewmodelEvent.AnimationCompleted)
                {
                    forceUnequip = false;
                    FinishViewmodel();
                }
                break;

            case AxeViewmodelState.unequipping:
                break;
        }
    }

    private void UpdateState(AxeViewmodelState newState)
    {
        // The early return stops a repeated state request from restarting its animation or
        // repeating its side effects.
        if (state == newState) return;
        state = newState;

        switch (newState)
        {
            case AxeViewmodelState.None:
                UpdateAnimationIndex(0);
                break;

            case AxeViewmodelState.equipping:
                reversed = false;
                canInteract = false;
                // The hand menu is disabled on entering both equip and idle.
                GrabsiumViewmodelController.Instance.DisableHandMenu();
                UpdateAnimationIndex(0);
                break;

            case AxeViewmodelState.idle:
                reversed = false;
                canInteract = false;
                GrabsiumViewmodelController.Instance.DisableHandMenu();
                UpdateAnimationIndex(1);
                break;

            case AxeViewmodelState.reach:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(2);
                break;

            case AxeViewmodelState.unreach:
                reversed = true;
                canInteract = false;
                UpdateAnimationIndex(2);
                break;

            case AxeViewmodelState.reachidle:
                reversed = false;
                canInteract = true;
                UpdateAnimationIndex(3);
                break;

            case AxeViewmodelState.attack:
                reversed = false;
                canInteract = false;
                // The target is captured when the attack starts, so it stays fixed even if the
                // hover changes during the swing.
                activeInteractable = storedInput.currentInteractable;
                UpdateAnimationIndex(4);
                break;

            case AxeViewmodelState.reversedEquip:
                reversed = true;
                canInteract = false;
                UpdateAnimationIndex(0);
                break;

            case AxeViewmodelState.forcedUnqeuip:
                reversed = false;
                canInteract = false;
                UpdateAnimationIndex(5);
                // Sets the hand menu controller's flag, which OnRemove clears again.
                PlayerData.instace.handMenuController.forceUnqeuip = true;
                break;

            default:
                Debug.LogError("Viewmodel reached unknown state");
                break;
        }
    }

    public override void OnRemove()
    {
        // Removal while slot 5 is current also removes the hand menu viewmodel from the
        // controller's queue.
        if (currentAnimationIndex == 5)
        {
            GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu), false);
        }
        PlayerData.instace.handMenuController.forceUnqeuip = false;
        // Adds the adjuster if it is missing so that the following SetAdjusterValue has an entry
        // to change.
        if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
            PlayerSpeed.AddAdjuster("HandMenu_Speed", 1);
        PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 1);
        base.OnRemove();
    }

    public override void OnAdd()
    {
        // Movement is slowed to 0.8 before base.OnAdd runs, and OnRemove restores it to 1.
        if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
            PlayerSpeed.AddAdjuster("HandMenu_Speed", 0.8f);
        PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 0.8f);
        base.OnAdd();
    }

    private bool ShouldInteract()
    {
        // True only when the input targets this same collection and carries an interact click.
        return viewmodel == storedInput.viewmodel && storedInput.interactClick;
    }

    private bool IsHovering()
    {
        return viewmodel == storedInput.viewmodel && storedInput.isHovering;
    }

    /// <summary>
    /// Unlike IsHovering, this ignores which collection the input targets and reads isHovering
    /// directly.
    /// </summary>
    private bool hasInteractable()
    {
        if (storedInput.isHovering) return true;
        return false;
    }
}
