/*
 * Watches a public float that other code sets and raises an event once it reaches the threshold.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class FloatEventAction : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onFloatReachedEvent = new UnityEvent();
    [SerializeField]
    private bool triggerOnce = true;
    [SerializeField]
    private float floatNeededToTriggerEvent;

    public float floatBeingChanged;

    [ShowNonSerializedField]
    private bool hasTriggered;

    public void ResetTriggerOnce()
    {
        hasTriggered = false;
    }
    private void Update()
    {
        

        // With triggerOnce off, the event fires every frame the value stays at or above the
        // threshold; ResetTriggerOnce re-arms it.
        if (triggerOnce && hasTriggered)
        {
            return;
        }

        if (floatBeingChanged >= floatNeededToTriggerEvent)
        {
            onFloatReachedEvent?.Invoke_Safe();
            hasTriggered = true;
        }
    }


}
