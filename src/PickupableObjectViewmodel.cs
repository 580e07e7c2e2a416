/*
 * Lets a hand pick up an object and later place it on the ground in front of the player. The hand
 * reaches while hovering, equips on click, holds the object idle, and on a click that passes the
 * placement check plays a place clip and finishes. On equip the PickupableInteractable receives
 * this viewmodel and supplies its placeDistance; collissionCheck computes placePos, which
 * TriggerPlace passes to the pickup's Place. HandleEvent chooses states from input and clip-end
 * events, and UpdateState applies each state's clip and flags.
 */
using UnityEngine;
using static GrabsiumViewmodelController;

public class PickupableObjectViewmodel : GrabsiumViewmodel
{
    /// <summary>
    /// Clip indices: reach 0 (reversed for unreach), reachidle 1, equipping 2, idle 3, placing 4.
    /// </summary>
    private enum PickupableObjectViewmodelState
    { None, reach, unreach, reachidle, equipping, idle, placing}

    private PickupableObjectViewmodelState state;

    /// <summary>
    /// True only in idle; ShouldPlace requires it, so placing can't start while equipping.
    /// </summary>
    private bool canClick;
    private PickupableInteractable pickupInteract;

    /// <summary>
    /// Forward distance for the placement probe; replaced by the pickup's placeDistance on equip.
    /// </summary>
    public float placeDist = 2f;
    /// <summary>
    /// Ground point from the last downward ray in collissionCheck, assigned even when the later
    /// clearance test fails.
    /// </summary>
    public Vector3 placePos = Vector3.zero;
    public PickupableObjectViewmodel(GrabsiumViewmodelController controller,
        ViewmodelCollection viewmodel,
        HandType hand) 
    : base(controller, viewmodel, hand, 0)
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

    private void HandleEvent(ViewmodelEvent eventType)
    {
        switch (state)
        {
            // Any first event moves None to reach.
            case PickupableObjectViewmodelState.None:
                {
                    Debug.Log("YUHHHH reached fucking none state, going to reach");
                    Debug.Log(state);
                    UpdateState(PickupableObjectViewmodelState.reach);
                    break;
                }
            case PickupableObjectViewmodelState.reach:
                {
                    Debug.Log("YUHHHH Recieved event for reach :D");
                    if(eventType == ViewmodelEvent.AnimationCompleted)
                    {
                        Debug.Log("YUHHHH we completed the reach animation, it's time to switch");
                        UpdateState(PickupableObjectViewmodelState.reachidle);
                    }
                    else if(eventType == ViewmodelEvent.InputReceived)
                    {
                        // In both reach and reachidle the click is checked before hover loss.
                        if (ShouldInteract())
                        {
                            UpdateState(PickupableObjectViewmodelState.equipping);
                        }
                        else if (!IsHovering())
                        {
                            UpdateState(PickupableObjectViewmodelState.unreach);
                        }
                    }
                    break;
                }
            case PickupableObjectViewmodelState.reachidle:
                {
                    if(eventType == ViewmodelEvent.InputReceived)
                    {
                        if(ShouldInteract())
                        {
                            UpdateState(PickupableObjectViewmodelState.equipping);
                        }
                        else if(!IsHovering())
                        {
                            UpdateState(PickupableObjectViewmodelState.unreach);
                        }
                    }
                    break;
                }
            case PickupableObjectViewmodelState.unreach:
                {
                    if(eventType == ViewmodelEvent.InputReceived)
                    {
                        if(IsHovering())
                        {
                            UpdateState(PickupableObjectViewmodelState.reach);
                        }
                    }
                    break;
                }
            case PickupableObjectViewmodelState.equipping:
                {
                    if(eventType == ViewmodelEvent.AnimationCompleted)
                    {
                        UpdateState(PickupableObjectViewmodelState.idle);
                    }
                    break;
                }
            // Only a click in idle that passes ShouldPlace starts placing; other input is ignored.
            case PickupableObjectViewmodelState.idle:
                {
                    if(eventType == ViewmodelEvent.InputReceived)
                    {
                        if(ShouldPlace())
                        {
                            UpdateState(PickupableObjectViewmodelState.placing);
                        }
                    }
                    break;
                }
            case PickupableObjectViewmodelState.placing:
                {
                    // Finishing waits for the place clip's end; the placement itself happens in
                    // TriggerPlace, not here.
                    if(eventType == ViewmodelEvent.AnimationCompleted)
                    {
                        FinishViewmodel();
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    private void UpdateState(PickupableObjectViewmodelState newState)
    {
        if(state == newState)
        { return; }

        state = newState;

        switch (newState)
        {
            case PickupableObjectViewmodelState.reach:
                {
                    Debug.Log("YUHHHH we at reach yo");
                    reversed = false;
                    canInteract = true;
                    canClick = false;
                    UpdateAnimationIndex(0);
                    break;
                }
            case PickupableObjectViewmodelState.unreach:
                {
                    reversed = true;
                    canInteract = false;
                    canClick = false;
                    UpdateAnimationIndex(0);
                    break;
                }
            case PickupableObjectViewmodelState.reachidle:
                {
                    reversed = false;
                    canInteract = true;
                    canClick = false;
                    UpdateAnimationIndex(1);
                    break;
                }
            case PickupableObjectViewmodelState.equipping:
                {
                    reversed = false;
                    canInteract = false;
                    canClick = false;
                    activeInteractable = storedInput.currentInteractable;
                    // On a pickup target, the pickup receives this viewmodel, its placeDistance is
                    // copied and OnStartPickingUp runs before the equip clip starts.
                    if (activeInteractable is PickupableInteractable pickup)
                    {
                        pickup.RecieveViewmodel(this);
                        pickupInteract = pickup;
                        placeDist = pickup.placeDistance;
                        pickupInteract.OnStartPickingUp();
                    }
                    else
                    {
                        // Any other target logs an error, finishes the viewmodel and skips the
                        // equip clip.
                        Debug.LogError("Tried to use a PickupViewmodel on a non Pickupable Interactable, shame on you", activeInteractable.gameObject);
                        FinishViewmodel();
                        break;
                    }
                    UpdateAnimationIndex(2);
                    break;
                }
            case PickupableObjectViewmodelState.idle:
                {
                    // reversed is left as equipping set it, which is false.
                    canInteract = false;
                    canClick = true;
                    UpdateAnimationIndex(3);
                    // OnStopPickingUp runs when the equip clip ends, pairing with OnStartPickingUp
                    // on entry to equipping.
                    if(pickupInteract != null)
                    {
                        pickupInteract.OnStopPickingUp();
                    }
                    break;
                }
            case PickupableObjectViewmodelState.placing:
                {
                    canInteract = false;
                    canClick = false;
                    UpdateAnimationIndex(4);
                    break;
                }

            default:
                {
                    Debug.LogError("Viewmodel reached unknown state");
                    break;
                }
        } 
    }

    private bool IsHovering()
    {
        if(storedInput.viewmodel != viewmodel)
        { return false; }
        return storedInput.isHovering;
    }

    private bool ShouldInteract()
    {
        if(storedInput.viewmodel != viewmodel)
        { return false; }
        return storedInput.interactClick;
    }

    private bool ShouldPlace()
    {
        // All three must hold; collissionCheck runs only when the click and canClick are both
        // true, because && stops at the first false.
        if(storedInput.interactClick && canClick&&  collissionCheck())
        { return true; }
        return false;
    }

    private bool collissionCheck()
    {
        Vector3 posGuess = Vector3.zero;
        Transform camLook = PlayerData.instace.playerCameraTransform;
        // Camera forward is flattened onto the horizontal plane, so looking up or down does not
        // shorten the reach. Example: placeDist 2 with the camera at (0, 1.6, 0) facing +z and
        // tilted down gives posGuess (0, 1.6, 2).
        Vector3 dirGuess = Vector3.ProjectOnPlane(camLook.forward, Vector3.up).normalized;
        posGuess = camLook.position + dirGuess * placeDist;

        Vector3 finalDirection = (posGuess - camLook.position).normalized;
        float rayDistance = Vector3.Distance(camLook.position, posGuess);
        RaycastHit hit;

        // Anything between the camera and posGuess, within that distance, rejects the spot.
        if(Physics.Raycast(camLook.position, finalDirection, rayDistance))
        {
            return false;
        }

        // A floor must lie within 3 units below posGuess.
        if (Physics.Raycast(posGuess, Vector3.down, out hit, 3))
        {
            placePos = hit.point;

            float heightOffGround = pickupInteract != null ? pickupInteract.heightOffGround : 1.0f;
  
            float radius = .7f;
            Vector3 upOffsetSphere = placePos + Vector3.up * heightOffGround;
            // Layer mask covering every layer except 2 and 7.
            int includeOnly = ~(1 << 2 | 1 << 7);
            Collider[] overlap = Physics.OverlapSphere(upOffsetSphere, radius, includeOnly, QueryTriggerInteraction.Ignore);

            foreach (Collider col in overlap)
            {
                // A collider blocks when its top reaches 0.5 below the sphere centre or higher.
                // Example: a floor hit at y 0 with heightOffGround 1 puts the centre at y 1; the
                // floor's top at 0 is under 0.5 and passes, while a crate topping out at 0.6
                // blocks.
                if (col.bounds.max.y >= upOffsetSphere.y -.5f)
                {
                    Debug.Log("Cannot place object here - insufficient clearance around placement position. Blocked by: " + col.name);
                    return false;
                }
            }
            return true;
        }

        return false;

    }

    public void TriggerPlace()
    {
        // Uses placePos from the last collissionCheck and the pickup set on equip.
        pickupInteract.Place(placePos);
    }

}
