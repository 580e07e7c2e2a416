/*
 * Sets a list of GameObjects active or inactive together, either to a given state or by toggling a
 * tracked state.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableDisableObjects : MonoBehaviour
{
    [Tooltip("Should the objects be set active or inactive")]
    [SerializeField]
    private bool setActive;

    /// <summary>
    /// Starts true, so the first toggle deactivates the objects.
    /// </summary>
    private bool isActive = true;


    [SerializeField]
    private List<GameObject> ObjectsToChange;

    public void ChangeObjectState(bool setActive)
    {
        foreach (var item in ObjectsToChange)
        {

            if (item != null)
            {
                item.SetActive(setActive);
            }
        }
    }

    [NaughtyAttributes.Button("test")]
    public void ToggleActiveOjects()
    {
        isActive= !isActive;
        ChangeObjectState(isActive);
    }
}
