using UnityEngine;
/// <summary>
/// <c>ExitLoopingViewmodelAction</c> is made to be referenced in unity events.
/// </summary>
public class ExitLoopingViewmodelAction : MonoBehaviour
{
    /// <summary>
    /// <para><c>ExitLoopingViewmodel()</c> will stop the CIV loop if inside a civ loop</para>
    /// </summary>
    public void ExitLoopingViewmodel()
    {
        // Wraps the call in a parameterless component method so inspector events can bind it.
        GrabsiumViewmodelController.Instance.setLoopingCIV(true);
    }
}
