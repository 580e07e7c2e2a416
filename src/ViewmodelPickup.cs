/*
 * A world pickup: using it runs the base interaction, plays an optional sound at its position,
 * adds its ViewmodelItem to the inventory and then destroys the object.
 */
using UnityEngine;

public class ViewmodelPickup : Interactable
{
    [SerializeField, EmbeddedEditor] protected ViewmodelItem item;
    [SerializeField] private AudioClip pickupSound;

    public override void Interact()
    {
        base.Interact();
        if (pickupSound != null)
            SoundManager.Instance.PlayAudioOnLocation(pickupSound, transform.position);

        InventoryController.Instance.AddItem(item, true);
        Destroy(gameObject);
    }
}
