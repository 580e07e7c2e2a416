/*
 * Fires onUnlock when the object is unlocked or the inventory holds key keyNum. A once-only use is
 * spent only by a successful unlock, so failed attempts can be retried.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyViewmodelUse : Interactable
{
    public UnityEvent onUnlock = new();
    [SerializeField] private bool isLocked;
    [SerializeField] private int keyNum;
    [SerializeField] private bool usableOnce;
    
    private bool hasBeenUsed;

    public override void Interact()
    {
        base.Interact();

        if(usableOnce && hasBeenUsed)
            return;

        // An unlocked object needs no key; a locked one needs key keyNum.
        if (!isLocked || (isLocked && InventoryController.Instance.HasKey(keyNum)))
        {

            if (usableOnce)
            {
                hasBeenUsed = true;
                CanInteract = false;
            }
            onUnlock.Invoke();
        }
            
    }
}
