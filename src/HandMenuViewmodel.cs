/*
 * Shows the hand menu while interact is held: an equip animation, then an idle pose that follows
 * the highlighted option, and a reversed equip to put it away. Input and animation-end events go
 * through HandleEvent, which can cancel or resume the equip depending on how far its animation has
 * played. UpdateState turns the menu on or off through the hand menu controller. ForceUnequip sets
 * a flag that RecieveInput applies after each event, and OnAdd and OnRemove set the shared
 * HandMenu_Speed adjuster and player interaction.
 */
using UnityEngine;

public class HandMenuViewmodel : GrabsiumViewmodel
{
	private enum HandMenuViewmodelState
	{
		None,
		Equip,
		Unequip,
		Idle,
		AxeIdle,
		StigmataIdle,
		FireIdle
	}

	private HandMenuViewmodelState state;

	private bool skipintro;

	/// <summary>
	/// Set only by ForceUnequip and never cleared in this class; while set it blocks re-equipping
	/// from Unequip.
	/// </summary>
	private bool forceUnqeuip;

	public HandMenuViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, bool skipintro)
		: base(controller, viewmodel, hand)
	{
		this.skipintro = skipintro;
	}

	public void ForceUnequip()
	{
		forceUnqeuip = true;
	}

	public override void RecieveInput(ViewmodelInput input)
	{
		storedInput = input;
		HandleEvent(ViewmodelEvent.InputReceived);
		// Applied after HandleEvent, so the forced Unequip overrides any transition that the input
		// caused.
		if (forceUnqeuip)
		{
			UpdateState(HandMenuViewmodelState.Unequip);
		}
	}

	public override void RequestNextAnimation(int animIndex)
	{
		HandleEvent(ViewmodelEvent.AnimationCompleted);
	}

	/// <summary>
	/// Restores the shared speed adjuster to 1 and leaves player interaction off and the menu
	/// closed.
	/// </summary>
	public override void OnRemove()
	{
		if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
		{
			PlayerSpeed.AddAdjuster("HandMenu_Speed", 1f);
		}
		PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 1f);
		PlayerData.instace.canInteract = false;
		PlayerData.instace.handMenuController.DisableMenu();
	}

	private void HandleEvent(ViewmodelEvent type)
	{
		switch (state)
		{
		case HandMenuViewmodelState.None:
			if (skipintro)
			{
				UpdateState(HandMenuViewmodelState.Idle);
			}
			else
			{
				UpdateState(HandMenuViewmodelState.Equip);
			}
			break;
		case HandMenuViewmodelState.Equip:
			// With skipintro the state becomes Idle, but the rest of this case still runs for the
			// same input and can unequip at once.
			if (skipintro)
			{
				UpdateState(HandMenuViewmodelState.Idle);
			}
			if (type == ViewmodelEvent.InputReceived)
			{
				// Releasing interact before the halfway frame cancels the equip (frames 0 to 4 of
				// 10). A blocking interactable cancels it at any frame.
				if (!storedInput.interact && !(currentFrameIndex >= anim.animationFrames.Length / 2) || shouldUnequipForInteractable())
				{
					UpdateState(HandMenuViewmodelState.Unequip);
				}
			}
			else if (type == ViewmodelEvent.AnimationCompleted)
			{
				UpdateState(HandMenuViewmodelState.Idle);
			}
			break;
		case HandMenuViewmodelState.Unequip:
			// Re-equips only if every condition holds: not forced, interact held, nothing
			// blocking, and the reversed animation past the halfway frame (6 or later of 10).
			if (type == ViewmodelEvent.InputReceived && !forceUnqeuip && storedInput.interact && !shouldUnequipForInteractable() && !(currentFrameIndex <= anim.animationFrames.Length / 2))
			{
				UpdateState(HandMenuViewmodelState.Equip);
			}
			break;
		case HandMenuViewmodelState.Idle:
		case HandMenuViewmodelState.AxeIdle:
		case HandMenuViewmodelState.StigmataIdle:
		case HandMenuViewmodelState.FireIdle:
			if (type == ViewmodelEvent.InputReceived)
			{
				if (!storedInput.interact || shouldUnequipForInteractable())
				{
					UpdateState(HandMenuViewmodelState.Unequip);
					break;
				}
				// The idle variant follows the highlighted option type. Only the plain Idle
				// re-enables the menu, so moving from a variant back to Idle turns it on again.
				HandMenuViewmodelState targetIdleState = GetTargetIdleState();
				if (targetIdleState != state)
				{
					UpdateState(targetIdleState);
				}
			}
			break;
		}
	}

	private HandMenuViewmodelState GetTargetIdleState()
	{
		// Visor maps to StigmataIdle, and any unlisted option type falls back to plain Idle.
		return storedInput.handMenuOptionType switch
		{
			HandMenuOptionType.None => HandMenuViewmodelState.Idle, 
			HandMenuOptionType.Axe => HandMenuViewmodelState.AxeIdle, 
			HandMenuOptionType.Fire => HandMenuViewmodelState.FireIdle, 
			HandMenuOptionType.Visor => HandMenuViewmodelState.StigmataIdle, 
			_ => HandMenuViewmodelState.Idle, 
		};
	}

	private void UpdateState(HandMenuViewmodelState newState)
	{
		if (state == newState)
		{
			return;
		}
		state = newState;
		switch (state)
		{
		case HandMenuViewmodelState.Equip:
			reversed = false;
			PlayerData.instace.handMenuController.SetPreSelection(true);
			UpdateAnimationIndex(0);
			break;
		case HandMenuViewmodelState.Unequip:
			PlayerData.instace.handMenuController.DisableMenu();
			PlayerData.instace.handMenuController.SetPreSelection(false);
			reversed = true;
			UpdateAnimationIndex(0);
			break;
		case HandMenuViewmodelState.Idle:
			PlayerData.instace.handMenuController.EnableMenu();
			GrabsiumViewmodelController.Instance.EnableHandMenu();
			reversed = false;
			skipintro = false;
			UpdateAnimationIndex(1);
			break;
		case HandMenuViewmodelState.AxeIdle:
			reversed = false;
			skipintro = false;
			UpdateAnimationIndex(2);
			break;
		case HandMenuViewmodelState.StigmataIdle:
			reversed = false;
			skipintro = false;
			UpdateAnimationIndex(3);
			break;
		case HandMenuViewmodelState.FireIdle:
			reversed = false;
			skipintro = false;
			UpdateAnimationIndex(4);
			break;
		}
	}

	private bool hasInteractable()
	{
		if (storedInput.isHovering)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the same 0.8 speed factor as FireHandViewmodel and turns player interaction off
	/// while the menu is out.
	/// </summary>
	public override void OnAdd()
	{
		base.OnAdd();
		if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
		{
			PlayerSpeed.AddAdjuster("HandMenu_Speed", 0.8f);
		}
		PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 0.8f);
		PlayerData.instace.canInteract = false;
	}

	/// <summary>
	/// Returns false when the player is not looking at an interactable. An interactable using the
	/// axe, fire hand or stigmata viewmodel blocks the menu only if the controller already has that
	/// viewmodel. Any other interactable, or a null one, always blocks.
	/// </summary>
	private bool shouldUnequipForInteractable()
	{
		if (!PlayerData.instace.lookingAtInteractable)
		{
			return false;
		}
		if (storedInput.currentInteractable != null)
		{
			int viewmodel = storedInput.currentInteractable.GetViewmodel();
			if (viewmodel == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe) || viewmodel == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand) || viewmodel == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata))
			{
				return controller.HasViewmodel(viewmodel);
			}
		}
		return true;
	}
}
