/*
 * Invokes a list of events in order, waiting each entry's time before its event, so the delays add
 * up. TriggerEvent is ignored while a run is in progress, and after the first run when triggerOnce
 * is set.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class TimedEventAction : MonoBehaviour
{
    [SerializeField] bool triggerOnce;
    bool hasTriggered;
    [SerializeField] TimedEvent[] events;
    [SerializeField, ReadOnly] bool IsRunning;
    [Button("Debug Trigger", EButtonEnableMode.Playmode)]
    public void TriggerEvent(){
        if (IsRunning || hasTriggered) return;
        StartCoroutine(EventLogic());
        // Set as soon as the run starts, so a triggerOnce sequence cannot be restarted even after
        // it finishes.
        if (triggerOnce) hasTriggered = true;
    }

    System.Collections.IEnumerator EventLogic(){
        IsRunning = true;
        for (int i = 0; i < events.Length; i++)
        {
            float time = events[i].time;
            // A zero time skips the wait, so that event fires in the same frame as the one before
            // it. Example: times 1, 0, 2 fire at 1 s, 1 s and 3 s.
            if (time != 0) yield return new WaitForSeconds(time);
            events[i].timedEvent.Invoke_Safe();
        }
        IsRunning = false;
    }
}
