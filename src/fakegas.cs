/*
 * Pickup that, when used, asks ViewmodelHandler for the canister viewmodel, adds the canister item
 * to the inventory and destroys itself.
 */
using UnityEngine;

public class fakegas : Interactable
{
    [EmbeddedEditor]
    [SerializeField]
    private KeyItem gasCannister;

    public override void Interact()
    {
        base.Interact();
        ViewmodelHandler.Instance.SwitchToViewmodelAfterAnim(OldViewmodel.CannisterL);
        InventoryController.Instance.AddItem(gasCannister, true);
        Destroy(this.gameObject);
    }

    private void ActivatePipemonster()
    {
    }
}
