/*
 * Treats the SplineHoldInteractable components on this object and its children as one switch.
 * Reading CanInteract is true if any of them allows interaction, and setting it writes the value
 * to all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetControlPanel : MonoBehaviour
{

    /// <summary>
    /// Builds a new list on each access.
    /// </summary>
    public List<SplineHoldInteractable> ChildSplineInteractables => new(GetComponentsInChildren<SplineHoldInteractable>());
    
    public bool CanInteract
    {
        get
        {
            foreach (var intereactable in ChildSplineInteractables)
            {
                if (intereactable.CanInteract)
                {
                    Debug.Log($"Can interact: {intereactable.gameObject.name}");
                    return true;
                }
            }
            return false;
        }

        set
        {
            foreach (var intereactable in ChildSplineInteractables)
            {
                intereactable.CanInteract = value;
            }
        }
    }


}
