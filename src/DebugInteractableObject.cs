/*
 * Interactable that, when used, adds its item to the inventory and destroys itself, or grows by
 * one unit on every axis if no item is set; on start it swaps its renderer's materials for outline
 * versions.
 */
using UnityEngine;

public class DebugInteractableObject : Interactable
{
    [SerializeField, EmbeddedEditor] private InventoryItem item;
    
    public override void Interact()
    {
        base.Interact();
        if (item == null)
        {
            transform.localScale += Vector3.one;
            return;
        }
        InventoryController.Instance.AddItem(item, true);
        Destroy(this.gameObject);
    }
    private void Start()
    {
        if (GetComponent<MeshRenderer>().materials != null)
        {
            GetComponent<MeshRenderer>().materials = InteractController.Instance.GetOutlineMat(GetComponent<MeshRenderer>().materials);
        }
    }
}
