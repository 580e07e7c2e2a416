/*
 * Key pickup that, on interact, also turns off the floppy-disk gate's interactable and removes
 * itself.
 */
using UnityEngine;
public class FloppyDiskPickup : KeyPickup
{
    [SerializeField]
    FloppyDiskGateController floppyDiskGateController;

    private void Start()
    {
        ToggleObjectsToEnable(false);
        // Finding the controller in the scene replaces any reference set in the Inspector.
        floppyDiskGateController = FindAnyObjectByType<FloppyDiskGateController>();
    }
    public override void Interact()
    {
        base.Interact();
        floppyDiskGateController.DisableFloppyDiskInteractable();

        Destroy(this.gameObject);
    }

}
