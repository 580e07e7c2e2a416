/*
 * Enables or disables colliders through public methods meant for events. The colliders are either
 * those listed in collidersToDisable or those on this object, plus its children when andChildren
 * is set. SetColliderState sets an explicit state. ToggleColliderState alternates, starting with
 * disabling because toggleBool starts false.
 */
using NaughtyAttributes;
using UnityEngine;

public class ToggleCollidersAction : MonoBehaviour
{
    [InfoBox("This script is made to be triggerd by events")]
    [SerializeField] bool onThisObject;
    [ShowIf("onThisObject")]
    [SerializeField] bool andChildren;
    [HideIf("onThisObject")]
    [SerializeField] Collider[] collidersToDisable;

    private bool toggleBool;
    public void SetColliderState(bool isActive)
    {
        ChangeColliderState(isActive);
    }

    public void ToggleColliderState()
    {
        ChangeColliderState(toggleBool);
        // Flipped after applying, so calls go false, true, false. SetColliderState does not change
        // it.
        toggleBool = !toggleBool;
    }

    private void ChangeColliderState(bool isActive)
    {
        if (!onThisObject)
        {
            if (collidersToDisable == null)
                return;

            for (int i = 0; i < collidersToDisable.Length; i++)
            {
                collidersToDisable[i].enabled = isActive;
            }
        }
        else
        {
            Collider[] componentColliders = gameObject.GetComponents<Collider>();
            for (int i = 0; i < componentColliders.Length; i++)
            {
                componentColliders[i].enabled = isActive;
            }

            if (andChildren)
            {
                // GetComponentsInChildren also returns this object's own colliders, which are set
                // again to the same value.
                Collider[] childrenColliders = gameObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < childrenColliders.Length; i++)
                {
                    childrenColliders[i].enabled = isActive;
                }
            }
        }
    }
}
