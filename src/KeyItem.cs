/*
 * Inventory item asset that adds an integer keycode.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Key item", menuName = "Inventory/KeyItem")]
public class KeyItem : InventoryItem
{
    public int keycode;
}
