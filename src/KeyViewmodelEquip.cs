/*
 * Picking this up adds keyItem to the inventory, switches the viewmodel after its animation, plays
 * an optional sound and destroys the pickup, so it works once.
 */
using UnityEngine;

public class KeyViewmodelEquip : Interactable
{
    public OldViewmodel pickupViewmodel = OldViewmodel.KeyL;


    [EmbeddedEditor] [SerializeField] public KeyItem keyItem;
    [SerializeField] public AudioClip sound;

    public override void Interact()
    {
        base.Interact();
        InventoryController.Instance.AddItem(keyItem, true);
        ViewmodelHandler.Instance.SwitchToViewmodelAfterAnim(pickupViewmodel);
        if (sound != null)
        {
            SoundManager.Instance.PlayAudioOnLocation(sound, transform.position);
        }
        // The sound is played at the position captured before destruction, so it is not tied to
        // this object.
        Destroy(gameObject);
    }
}
