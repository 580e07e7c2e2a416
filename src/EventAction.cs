using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// <c>EventAction</c> can be used to be feed into triggers in the editor
/// </summary>
public class EventAction : MonoBehaviour
{
    /// <summary>
    /// <c>eventAction</c>  can be invokeded of the inspector
    /// </summary>
    [SerializeField] UnityEvent eventAction = new UnityEvent();
    /// <summary>
    /// Gives inspector triggers a parameterless method that fires this object's event.
    /// </summary>
    public void InvokeEvent()
    {
        eventAction?.Invoke_Safe();
    }
}
