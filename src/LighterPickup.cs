/*
 * Registers each lighter pickup once with LighterRemoveController. One second after every enable,
 * and after each pickup, it removes all registered lighters if the inventory already holds the
 * item.
 */
using UnityEngine;

public class LighterPickup : ViewmodelPickup
{
    bool hasAdded = false;

    private void CheckLighters()
    {
        if (InventoryController.Instance.HasItem(item))
            LighterRemoveController.Instance.RemoveLighters();
    }

    private void OnEnable()
    {
        if (!hasAdded)
        {
            LighterRemoveController.Instance.AddLighter(gameObject);
            hasAdded = true;
        }

        Invoke("CheckLighters", 1);
    }

    public override void Interact()
    {
        base.Interact();
        CheckLighters();
    }
}
