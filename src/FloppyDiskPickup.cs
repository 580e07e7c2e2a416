using UnityEngine;
public class FloppyDiskPickup : KeyPickup
{
    [SerializeField]
    FloppyDiskGateController floppyDiskGateController;

    private void Start()
    {
        // Looked up at Start, which overwrites any reference set in the Inspector.
        floppyDiskGateController = FindAnyObjectByType<FloppyDiskGateController>();
    }
    public override void Interact()
    {
        base.Interact();
        floppyDiskGateController.DisableFloppyDiskInteractable();
        InventoryController.Instance.AddItem(keyItem, true);

        if (sound != null)
        {
            // The sound plays at the pickup's position before the object is destroyed.
            SoundManager.Instance.PlayAudioOnLocation(sound, transform.position, 1, 500, 1);
        }

        Destroy(this.gameObject);
    }

}
