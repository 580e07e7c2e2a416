/*
 * Asset holding an inventory item's display name, description and sprite, creatable from the asset
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Inventory item", menuName = "Inventory/BaseItem")]
public class InventoryItem : ScriptableObject
{
    public string itemName = "Name";
    [TextArea(3, 6)] public string itemDescription = "Description";
    public Sprite itemSprite;
}
