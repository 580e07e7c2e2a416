/*
 * Runs the fire hand as a state machine: equip, idle, reach toward a hovered target, attack on
 * click, and leave through endfire, which finishes the viewmodel when its animation ends. Inputs
 * arrive through RecieveInput and animation ends through RequestNextAnimation, and both are routed
 * to HandleEvent. HandleEvent applies the unequip and lock rules before the per-state switch, and
 * UpdateState then sets reversed, canInteract and the animation index. The forceUnequip flag, set
 * by right click or ForceUnequip, overrides everything else on later events. OnAdd and OnRemove
 * apply and undo the speed change, ambient recoloring, named cross-scene actions, the fire light
 * and fireHandActive.
 */
using UnityEngine;

public class FireHandViewmodel : GrabsiumViewmodel
{
	private enum FireHandViewmodelState
	{
		None,
		equipping,
		idle,
		reach,
		reversereach,
		reachidle,
		attack,
		unequipping,
		reversedEquip,
		endfire
	}

	/// <summary>
	/// Set in OnAdd and cleared in OnRemove.
	/// </summary>
	public static bool fireHandActive;

	private FireHandViewmodelState state;

	private float lastRandomIndex;

	/// <summary>
	/// When true, the first event goes straight to idle without the equip animation.
	/// </summary>
	private bool skipEquip;

	private bool hasInteracted;

	/// <summary>
	/// While set, every HandleEvent call is redirected to endfire before any other check.
	/// </summary>
	private bool forceUnequip;

	/// <summary>
	/// Pairs DarknessController AddLight and RemoveLight, so repeated OnAdd or OnRemove calls
	/// change the light at most once each.
	/// </summary>
	private bool hasAdded;

	/// <summary>
	/// Switches to endfire at once, starting animation 6; the flag then keeps later events there
	/// until that animation completes and the viewmodel finishes. Refused while the hand menu
	/// controller reports the fire hand locked.
	/// </summary>
	public void ForceUnequip()
	{
		if (IsFireHandLocked())
		{
			Debug.Log("Cannot force unequip fire hand: Fire hand is locked");
			return;
		}
		UpdateState(FireHandViewmodelState.endfire);
		forceUnequip = true;
	}

	public FireHandViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, bool skipEquip = false)
		: base(controller, viewmodel, hand)
	{
		this.skipEquip = skipEquip;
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
	/// Without a PlayerData instance or hand menu controller, the hand counts as unlocked.
	/// </summary>
	private bool IsFireHandLocked()
	{
		if (PlayerData.instace?.handMenuController != null)
		{
			return PlayerData.instace.handMenuController.IsFireHandLocked();
		}
		return false;
	}

	private void HandleEvent(ViewmodelEvent eventType)
	{
		if (forceUnequip)
		{
			UpdateState(FireHandViewmodelState.endfire);
			return;
		}
		// Right click unequips from any state except attack, so an attack always plays out. A
		// locked hand drops the whole event, so no per-state handling runs for it.
		if (state != FireHandViewmodelState.attack && eventType == ViewmodelEvent.InputReceived)
		{
			if (storedInput.rightClick)
			{
				if (IsFireHandLocked())
				{
					Debug.Log("Cannot unequip fire hand: Fire hand is locked");
					return;
				}
				// Because forceUnequip is now set, the next event of either kind replaces
				// reversedEquip with endfire.
				forceUnequip = true;
				UpdateState(FireHandViewmodelState.reversedEquip);
				return;
			}
		}
		switch (state)
		{
		case FireHandViewmodelState.None:
			if (skipEquip)
			{
				UpdateState(FireHandViewmodelState.idle);
			}
			else
			{
				UpdateState(FireHandViewmodelState.equipping);
			}
			break;
		case FireHandViewmodelState.equipping:
			if (eventType == ViewmodelEvent.InputReceived)
			{
				// Interact cancels the equip only in the first half of its frames and only with
				// nothing hovered. With 10 frames, half is 5 by integer division, so frames 0 to 4
				// qualify.
				if (storedInput.interact && !(currentFrameIndex >= anim.animationFrames.Length / 2) && !hasInteractable())
				{
					if (IsFireHandLocked())
					{
						Debug.Log("Cannot unequip fire hand during equip: Fire hand is locked");
						break;
					}
					UpdateState(FireHandViewmodelState.reversedEquip);
				}
			}
			else if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				UpdateState(FireHandViewmodelState.idle);
			}
			break;
		case FireHandViewmodelState.idle:
			if (eventType == ViewmodelEvent.InputReceived)
			{
				// The hand menu trigger takes precedence over hovering.
				if (storedInput.triggeringHandMenu)
				{
					if (IsFireHandLocked())
					{
						Debug.Log("Cannot trigger hand menu: Fire hand is locked");
						break;
					}
					UpdateState(FireHandViewmodelState.reversedEquip);
				}
				else if (IsHovering())
				{
					UpdateState(FireHandViewmodelState.reach);
				}
			}
			break;
		case FireHandViewmodelState.reach:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				UpdateState(FireHandViewmodelState.reachidle);
			}
			break;
		case FireHandViewmodelState.reversereach:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				UpdateState(FireHandViewmodelState.idle);
			}
			break;
		case FireHandViewmodelState.reachidle:
			if (eventType == ViewmodelEvent.InputReceived)
			{
				if (ShouldInteract())
				{
					UpdateState(FireHandViewmodelState.attack);
				}
				else if (!IsHovering())
				{
					UpdateState(FireHandViewmodelState.reversereach);
				}
			}
			break;
		case FireHandViewmodelState.attack:
			// After an attack the hand returns to reachidle rather than idle, so it can attack
			// again while still hovering.
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				hasInteracted = true;
				UpdateState(FireHandViewmodelState.reachidle);
			}
			break;
		case FireHandViewmodelState.reversedEquip:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				forceUnequip = false;
			}
			// Re-equips when interact is released past the halfway frame (frame 6 or later of 10),
			// or whenever anything is hovered. hasInteractable ignores which viewmodel the input
			// targets.
			if (eventType == ViewmodelEvent.InputReceived && ((!storedInput.interact && !(currentFrameIndex <= anim.animationFrames.Length / 2)) || hasInteractable()))
			{
				UpdateState(FireHandViewmodelState.equipping);
			}
			break;
		case FireHandViewmodelState.unequipping:
			break;
		case FireHandViewmodelState.endfire:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				FinishViewmodel();
			}
			break;
		}
	}

	/// <summary>
	/// Same-state calls return early, so an animation restarts only on a real state change.
	/// </summary>
	private void UpdateState(FireHandViewmodelState newState)
	{
		if (state == newState)
		{
			return;
		}
		state = newState;
		switch (newState)
		{
		case FireHandViewmodelState.None:
			UpdateAnimationIndex(0);
			break;
		case FireHandViewmodelState.equipping:
			reversed = false;
			canInteract = false;
			UpdateAnimationIndex(0);
			break;
		case FireHandViewmodelState.idle:
			reversed = false;
			canInteract = false;
			// Entering idle turns the hand menu off through the controller.
			GrabsiumViewmodelController.Instance.DisableHandMenu();
			UpdateAnimationIndex(1);
			break;
		case FireHandViewmodelState.reach:
			reversed = false;
			canInteract = false;
			UpdateAnimationIndex(2);
			break;
		case FireHandViewmodelState.reversereach:
			reversed = false;
			canInteract = false;
			UpdateAnimationIndex(3);
			break;
		case FireHandViewmodelState.reachidle:
			reversed = false;
			canInteract = true;
			UpdateAnimationIndex(4);
			break;
		case FireHandViewmodelState.attack:
			reversed = false;
			canInteract = false;
			activeInteractable = storedInput.currentInteractable;
			UpdateAnimationIndex(5);
			break;
		case FireHandViewmodelState.reversedEquip:
			reversed = true;
			canInteract = false;
			UpdateAnimationIndex(0);
			break;
		case FireHandViewmodelState.endfire:
			reversed = false;
			canInteract = false;
			// Tells the hand menu controller to unequip; OnRemove clears this flag again.
			PlayerData.instace.handMenuController.forceUnqeuip = true;
			UpdateAnimationIndex(6);
			break;
		default:
			Debug.LogError("Viewmodel reached unknown state");
			break;
		}
	}

	/// <summary>
	/// Unlike hasInteractable, this check and IsHovering only accept input aimed at this viewmodel.
	/// </summary>
	private bool ShouldInteract()
	{
		if (storedInput.viewmodel != viewmodel)
		{
			return false;
		}
		return storedInput.interactClick;
	}

	private bool IsHovering()
	{
		if (storedInput.viewmodel != viewmodel)
		{
			return false;
		}
		return storedInput.isHovering;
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
	/// Slows the player through the HandMenu_Speed adjuster, which HandMenuViewmodel also sets,
	/// creating the adjuster first if it is absent.
	/// </summary>
	public override void OnAdd()
	{
		base.OnAdd();
		if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
		{
			PlayerSpeed.AddAdjuster("HandMenu_Speed", 0.8f);
		}
		PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 0.8f);
		AmbientSpriteRecoloring.DisableAll();
		if (CrossSceneActionHandler.Instance != null)
		{
			CrossSceneActionHandler.Instance.InvokeNamedAction("OnFireHandActive");
		}
		fireHandActive = true;
		FireHandLightController.instance.EnableLight();
		if (!hasAdded && DarknessController.Instance != null)
		{
			DarknessController.Instance.AddLight();
			hasAdded = true;
			Debug.Log("added light");
		}
	}

	public override void OnRemove()
	{
		base.OnRemove();
		if (!PlayerSpeed.HasAdjuster("HandMenu_Speed"))
		{
			PlayerSpeed.AddAdjuster("HandMenu_Speed", 1f);
		}
		PlayerSpeed.SetAdjusterValue("HandMenu_Speed", 1f);
		// Only endfire sets animation index 6, so the hand menu viewmodel is dequeued only when
		// the fire hand left through endfire.
		if (currentAnimationIndex == 6)
		{
			GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_HandMenu), false);
		}
		PlayerData.instace.handMenuController.forceUnqeuip = false;
		AmbientSpriteRecoloring.EnableAll();
		if (CrossSceneActionHandler.Instance != null)
		{
			CrossSceneActionHandler.Instance?.InvokeNamedAction("OnFireHandDeactive");
		}
		fireHandActive = false;
		FireHandLightController.instance.DisableLight();
		if (hasAdded && DarknessController.Instance != null)
		{
			DarknessController.Instance.RemoveLight();
			hasAdded = false;
			Debug.Log("removed light");
		}
	}
}
