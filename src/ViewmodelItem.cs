/*
 * An inventory item asset that carries a viewmodel value; it can be created from the
 * Inventory/ViewmodelItem asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Useable item", menuName = "Inventory/ViewmodelItem")]
public class ViewmodelItem : InventoryItem 
{
    public OldViewmodel viewmodel;
}
