/*
 * Switches isKinematic on every Rigidbody below this object while leaving its own Rigidbody alone.
 * The list is gathered in Start and gathered again on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetIsKinematicInChildren : MonoBehaviour
{
    private Rigidbody[] childRigidbodies;

    private void Start()
    {
        FindChildRigidbodies();
    }

    private void FindChildRigidbodies()
    {
        // GetComponentsInChildren also returns this object's own components and by default skips
        // inactive children, so inactive ones are never included.
        childRigidbodies = GetComponentsInChildren<Rigidbody>();

        // Filter out this object's own Rigidbody
        List<Rigidbody> filteredRigidbodies = new List<Rigidbody>();
        foreach (Rigidbody rb in childRigidbodies)
        {
            if (rb.gameObject != gameObject) // Only include actual children
            {
                filteredRigidbodies.Add(rb);
            }
        }

        childRigidbodies = filteredRigidbodies.ToArray();
    }

    public void SetIsKinematic(bool isKinematic)
    {
        // Looks again if called before Start or when nothing was found; destroyed entries fail the
        // null check and are skipped.
        if (childRigidbodies == null || childRigidbodies.Length == 0)
        {
            FindChildRigidbodies();
        }

        foreach (var childRb in childRigidbodies)
        {
            if (childRb != null)
            {
                childRb.isKinematic = isKinematic;
            }
        }
    }

    // Call this if child objects are added/removed at runtime
    public void RefreshChildRigidbodies()
    {
        FindChildRigidbodies();
    }
}
