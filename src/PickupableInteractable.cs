/*
 * An interactable the player picks up and puts back down. Interact disables interaction, fires
 * onPickup and deactivates the object. Place re-enables it, fires onPlace, raises it by
 * heightOffGround above the given point and turns it toward a flattened, camera-relative drop
 * direction.
 */
using UnityEngine;
using System;
using NaughtyAttributes;

public abstract class PickupableInteractable : Interactable
{
    [HorizontalLine(2, color: EColor.Gray), Header("Pickupable")]
    public float placeDistance = 2f;
    public float heightOffGround = 1f;

    [SerializeField]
    private DropDirection dropDirection = DropDirection.Back;

    //cache
    public bool isPickingUp;
    public PickupableObjectViewmodel storedViewmodel;

    [Space]
    public Action onPlace;
    public Action onPickup;

    public abstract void OnStartPickingUp();
    public abstract void OnStopPickingUp();

    enum DropDirection { Right, Left, Up, Down, Forward, Back }

    /// <summary>
    /// Directions follow the player camera at drop time; no declared value reaches the default
    /// branch.
    /// </summary>
    private Vector3 GetDropDirection()
    {
        switch (dropDirection)
        {
            case DropDirection.Right:
                return PlayerData.instace.playerCameraTransform.right;
            case DropDirection.Left:
                return -PlayerData.instace.playerCameraTransform.right;
            case DropDirection.Up:
                return PlayerData.instace.playerCameraTransform.up;
            case DropDirection.Down:
                return -PlayerData.instace.playerCameraTransform.up;
            case DropDirection.Forward:
                return PlayerData.instace.playerCameraTransform.forward;
            case DropDirection.Back:
                return -PlayerData.instace.playerCameraTransform.forward;
            default:
                return Vector3.zero;
        }
    }

    public void RecieveViewmodel(PickupableObjectViewmodel viewmodel)
    {
        storedViewmodel = viewmodel;
    }

    void Reset()
    {
        interactHand = HandType.Left;
        InteractViewmodel = Viewmodel.POV_jiji;
    }

    public override void Interact()
    {
        base.Interact();

        CanInteract = false;
        // Handlers run before SetActive(false), while the object is still active.
        onPickup?.Invoke();
        gameObject.SetActive(false);

    }

    public void Place(Vector3 pos)
    {
        CanInteract = true;
        onPlace?.Invoke();

        // Example: pos (2,0,5) with heightOffGround 1 lands at (2,1,5); with Back and a level
        // camera looking along +Z, the object faces (0,0,-1). A flattened direction of zero length
        // normalizes to Vector3.zero.
        gameObject.transform.position = pos + new Vector3(0, heightOffGround, 0);
        gameObject.transform.forward = Vector3.ProjectOnPlane(GetDropDirection(), Vector3.up).normalized;
        gameObject.SetActive(true);
    }
}
