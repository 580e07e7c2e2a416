/*
 * Event hooks that lower or raise the viewmodel through the shared controller's viewbob, passing
 * the serialized timeToLower or timeToRaise as the time argument.
 */
using UnityEngine;

public class ActionLowerViewmodel : MonoBehaviour
{
    [SerializeField] float timeToLower = 0.41f;
    [SerializeField] float timeToRaise = 0.41f;

    public void Action_LowerViewmodel()
    {
        GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(true, timeToLower);
    }

    public void Action_RaiseViewmodel()
    {
        GrabsiumViewmodelController.Instance.viewbob.SetViewModelLowered(false, timeToRaise);
    }
}
