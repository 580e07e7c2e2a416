/*
 * Drives a hand that reaches toward a hovered interactable, idles near it, plays a click
 * interaction and retracts. It is a state machine fed by two events: RecieveInput stores the
 * latest input and raises InputReceived, and RequestNextAnimation raises AnimationCompleted.
 * HandleEvent picks the next state from the current one and from ShouldInteract, IsHovering and
 * IsDistanceShallow, which all read the shared storedInput. UpdateState applies each change by
 * setting reversed, canInteract and the animation index. The reach has a shallow and a deep
 * variant, chosen by distance from the camera.
 */
using UnityEngine;

public class DynamicClickInteractViewmodel : GrabsiumViewmodel
{
	private enum DynamicClickInteractViewmodelState
	{
		None,
		preReaching,
		reachDeep,
		idleDeep,
		interactDeep,
		reachShallow,
		idleShallow,
		interactShallow,
		preUnreaching,
		unreachShallow,
		unreachDeep
	}

	/// <summary>
	/// Starts at None, the enum default, so the first event of either kind decides between reaching
	/// and finishing.
	/// </summary>
	private DynamicClickInteractViewmodelState state;

	public DynamicClickInteractViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand)
		: base(controller, viewmodel, hand)
	{
	}

	/// <summary>
	/// Each input replaces storedInput before the state machine runs, so every check in HandleEvent
	/// reads this call's input.
	/// </summary>
	public override void RecieveInput(ViewmodelInput input)
	{
		storedInput = input;
		HandleEvent(ViewmodelEvent.InputReceived);
	}

	/// <summary>
	/// animIndex is ignored; any finished animation counts as one AnimationCompleted for the
	/// current state.
	/// </summary>
	public override void RequestNextAnimation(int animIndex)
	{
		HandleEvent(ViewmodelEvent.AnimationCompleted);
	}

	/// <summary>
	/// The deep and shallow branches mirror each other. A reach plays forward and completes into
	/// its idle, and a click from reach or idle starts the matching interact. Losing hover, or
	/// crossing the shallow/deep boundary, plays the same reach animation reversed (unreach) so the
	/// hand can re-reach on the correct side.
	/// </summary>
	private void HandleEvent(ViewmodelEvent eventType)
	{
		switch (state)
		{
		// None leaves on the first event of either type; with nothing hovered the viewmodel ends
		// without playing any animation.
		case DynamicClickInteractViewmodelState.None:
			if (IsHovering())
			{
				UpdateState(DynamicClickInteractViewmodelState.preReaching);
			}
			else
			{
				FinishViewmodel();
			}
			break;
		case DynamicClickInteractViewmodelState.preReaching:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				// The depth is chosen only after the shared opening animation finishes, using the
				// interactable's position at that moment.
				if (IsDistanceShallow())
				{
					UpdateState(DynamicClickInteractViewmodelState.reachShallow);
					break;
				}
				UpdateState(DynamicClickInteractViewmodelState.reachDeep);
			}
			else if (eventType == ViewmodelEvent.InputReceived)
			{
				// A click during the opening skips the reach animation and goes straight to the
				// matching interact.
				if (ShouldInteract())
				{
					if (IsDistanceShallow())
					{
						UpdateState(DynamicClickInteractViewmodelState.interactShallow);
					}
					else
					{
						UpdateState(DynamicClickInteractViewmodelState.interactDeep);
					}
				}
				else if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.preUnreaching);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.reachShallow:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				UpdateState(DynamicClickInteractViewmodelState.idleShallow);
			}
			else if (eventType == ViewmodelEvent.InputReceived)
			{
				if (ShouldInteract())
				{
					UpdateState(DynamicClickInteractViewmodelState.interactShallow);
				}
				else if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachShallow);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.reachDeep:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				UpdateState(DynamicClickInteractViewmodelState.idleDeep);
			}
			else if (eventType == ViewmodelEvent.InputReceived)
			{
				if (ShouldInteract())
				{
					UpdateState(DynamicClickInteractViewmodelState.interactDeep);
				}
				else if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachDeep);
				}
				else if (IsDistanceShallow())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachDeep);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.idleShallow:
			if (eventType == ViewmodelEvent.InputReceived)
			{
				if (ShouldInteract())
				{
					UpdateState(DynamicClickInteractViewmodelState.interactShallow);
				}
				else if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachShallow);
				}
				else if (!IsDistanceShallow())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachShallow);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.idleDeep:
			if (eventType == ViewmodelEvent.InputReceived)
			{
				if (ShouldInteract())
				{
					UpdateState(DynamicClickInteractViewmodelState.interactDeep);
				}
				else if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachDeep);
				}
				else if (IsDistanceShallow())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachDeep);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.interactShallow:
			// Hover and depth are re-checked only when the interact animation ends, so input
			// during an interact changes nothing.
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachShallow);
				}
				else if (!IsDistanceShallow())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachShallow);
				}
				else
				{
					UpdateState(DynamicClickInteractViewmodelState.idleShallow);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.interactDeep:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				if (!IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachDeep);
				}
				else if (IsDistanceShallow())
				{
					UpdateState(DynamicClickInteractViewmodelState.unreachDeep);
				}
				else
				{
					UpdateState(DynamicClickInteractViewmodelState.idleDeep);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.preUnreaching:
			switch (eventType)
			{
			case ViewmodelEvent.InputReceived:
				// Hovering again during the reversed opening plays it forward from preReaching
				// instead of finishing.
				if (IsHovering())
				{
					UpdateState(DynamicClickInteractViewmodelState.preReaching);
				}
				break;
			case ViewmodelEvent.AnimationCompleted:
				FinishViewmodel();
				break;
			}
			break;
		case DynamicClickInteractViewmodelState.unreachShallow:
			// Input changes nothing here; the next reach, or the final retraction, is chosen only
			// on completion.
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				if (IsHovering())
				{
					if (IsDistanceShallow())
					{
						UpdateState(DynamicClickInteractViewmodelState.reachShallow);
					}
					else
					{
						UpdateState(DynamicClickInteractViewmodelState.reachDeep);
					}
				}
				else
				{
					UpdateState(DynamicClickInteractViewmodelState.preUnreaching);
				}
			}
			break;
		case DynamicClickInteractViewmodelState.unreachDeep:
			if (eventType == ViewmodelEvent.AnimationCompleted)
			{
				if (IsHovering())
				{
					if (IsDistanceShallow())
					{
						UpdateState(DynamicClickInteractViewmodelState.reachShallow);
					}
					else
					{
						UpdateState(DynamicClickInteractViewmodelState.reachDeep);
					}
				}
				else
				{
					UpdateState(DynamicClickInteractViewmodelState.preUnreaching);
				}
			}
			else if (eventType == ViewmodelEvent.InputReceived && !IsDistanceShallow() && IsHovering())
			{
				UpdateState(DynamicClickInteractViewmodelState.reachDeep);
			}
			break;
		}
	}

	/// <summary>
	/// Input aimed at this viewmodel passes interactClick through, as does input aimed at a double
	/// viewmodel whose connectedViewmodel is this one. Input aimed at any other viewmodel counts
	/// only if three things hold: CheckIfKeynum accepts the current interactable, the controller
	/// does not already have storedInput.keycode, and this viewmodel is DCIV_Grab. Otherwise the
	/// result is false.
	/// </summary>
	private bool ShouldInteract()
	{
		if (storedInput.viewmodel != viewmodel && (!storedInput.viewmodel.isDoubleViewmodel || !(storedInput.viewmodel.connectedViewmodel == viewmodel)))
		{
			if (this.CheckIfKeynum(storedInput.currentInteractable))
			{
				if (GrabsiumViewmodelController.Instance.HasKeyNum(storedInput.keycode))
				{
					return false;
				}
				if (viewmodel.viewmodelID == Viewmodel.DCIV_Grab)
				{
					return storedInput.interactClick;
				}
			}
			return false;
		}
		return storedInput.interactClick;
	}

	/// <summary>
	/// Uses the same gate as ShouldInteract but returns isHovering, so hover and click are accepted
	/// for exactly the same inputs.
	/// </summary>
	private bool IsHovering()
	{
		if (storedInput.viewmodel != viewmodel && (!storedInput.viewmodel.isDoubleViewmodel || !(storedInput.viewmodel.connectedViewmodel == viewmodel)))
		{
			if (this.CheckIfKeynum(storedInput.currentInteractable))
			{
				if (GrabsiumViewmodelController.Instance.HasKeyNum(storedInput.keycode))
				{
					return false;
				}
				if (viewmodel.viewmodelID == Viewmodel.DCIV_Grab)
				{
					return storedInput.isHovering;
				}
			}
			return false;
		}
		return storedInput.isHovering;
	}

	/// <summary>
	/// Re-entering the current state returns early, so repeated identical transitions never restart
	/// an animation. Reach and unreach share an index and differ only in reversed.
	/// </summary>
	private void UpdateState(DynamicClickInteractViewmodelState newState)
	{
		if (state == newState)
		{
			return;
		}
		state = newState;
		switch (state)
		{
		case DynamicClickInteractViewmodelState.preReaching:
			reversed = false;
			canInteract = true;
			UpdateAnimationIndex(0);
			break;
		case DynamicClickInteractViewmodelState.preUnreaching:
			reversed = true;
			// Unlike the unreach states, this final retraction turns interaction off.
			canInteract = false;
			UpdateAnimationIndex(0);
			break;
		case DynamicClickInteractViewmodelState.reachShallow:
			reversed = false;
			canInteract = true;
			UpdateAnimationIndex(4);
			break;
		case DynamicClickInteractViewmodelState.idleShallow:
			reversed = false;
			canInteract = true;
			UpdateAnimationIndex(5);
			break;
		case DynamicClickInteractViewmodelState.interactShallow:
			reversed = false;
			canInteract = false;
			// Captures the interactable from the input that triggered the interact.
			activeInteractable = storedInput.currentInteractable;
			UpdateAnimationIndex(6);
			break;
		case DynamicClickInteractViewmodelState.unreachShallow:
			reversed = true;
			canInteract = true;
			UpdateAnimationIndex(4);
			break;
		case DynamicClickInteractViewmodelState.reachDeep:
			reversed = false;
			canInteract = true;
			UpdateAnimationIndex(1);
			break;
		case DynamicClickInteractViewmodelState.idleDeep:
			reversed = false;
			canInteract = true;
			UpdateAnimationIndex(2);
			break;
		case DynamicClickInteractViewmodelState.interactDeep:
			reversed = false;
			canInteract = false;
			activeInteractable = storedInput.currentInteractable;
			UpdateAnimationIndex(3);
			break;
		case DynamicClickInteractViewmodelState.unreachDeep:
			reversed = true;
			canInteract = true;
			UpdateAnimationIndex(1);
			break;
		}
	}

	/// <summary>
	/// Shallow means the interactable's origin is closer than 1 unit to a point 0.2 units ahead of
	/// the camera along its forward. For example, a distance of 0.9 is shallow, while 1.0 is deep
	/// because the test is strict. With no interactable the result is deep.
	/// </summary>
	private bool IsDistanceShallow()
	{
		if (storedInput.currentInteractable == null)
		{
			return false;
		}
		if ((storedInput.currentInteractable.GetOriginPos() - (PlayerData.instace.playerCameraTransform.position + PlayerData.instace.playerCameraTransform.forward * 0.2f)).magnitude < 1f)
		{
			return true;
		}
		return false;
	}
}
