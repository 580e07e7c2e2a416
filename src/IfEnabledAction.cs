using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Relays an input callback to a UnityEvent.
/// </summary>
public class IfEnabledAction : MonoBehaviour
{
    // This method should be invoked by an Input Action Event
    // It invokes the event only while this component is enabled
    public void InvokeAction()
    {
        // Check if the script is enabled
        if (this.enabled)
        {
            if (onInvoke != null)
            {
                SafeUnityEventInvocation.Invoke_Safe(onInvoke);
            }
        }
    }

    [SerializeField] private UnityEvent onInvoke = new UnityEvent();
}
