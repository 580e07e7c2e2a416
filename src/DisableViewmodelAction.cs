/*
 * Sets the active state of GrabsiumViewmodelController.Instance's GameObject to the given value.
 */
using UnityEngine;

public class DisableViewmodelAction : MonoBehaviour
{
    public void Activate(bool setActive)
    {
        GrabsiumViewmodelController.Instance.gameObject.SetActive(setActive);
    }
}
