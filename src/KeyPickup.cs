/*
 * Key pickup that, on interaction, adds its KeyItem to the inventory, plays an optional sound,
 * shows the linked objects, fires onPickup and destroys itself. The linked objects are hidden at
 * Start, so they appear only after pickup.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyPickup : Interactable
{
    public UnityEvent onPickup = new();

    [EmbeddedEditor] public KeyItem keyItem;
    public AudioClip sound;
    public OldViewmodel pickupViewmodel = OldViewmodel.KeyL;
    [Tooltip("Objects to enable after picking up item")][SerializeField] private GameObject[] ObjectsToEnable;

    private void Start()
    {
        ToggleObjectsToEnable(false);
    }

    public void ToggleObjectsToEnable(bool state)
    {
        // A null or empty list does nothing.
        if (ObjectsToEnable == null || ObjectsToEnable.Length < 1)
            return;

        for (int i = 0; i < ObjectsToEnable.Length; i++)
        {
            ObjectsToEnable[i].SetActive(state);
        }
    }

    public override void Interact()
    {
        base.Interact();
        InventoryController.Instance.AddItem(keyItem, true);
        if (sound != null) SoundManager.Instance.PlayAudioOnLocation(sound, transform.position, 1, 500, 1);
        ToggleObjectsToEnable(true);
        onPickup.Invoke();
        Destroy(this.gameObject);
    }
}
