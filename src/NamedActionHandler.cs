/*
 * Keeps a registry of named actions, keyed by lower-cased name, and invokes them by name.
 * Registering a name that already exists merges the new action's events into the stored one as
 * forwarding listeners instead of replacing it. Actions flagged triggerOnce are removed after
 * their first plain or float invocation. InvokeNamedActionDuration retries a plain invoke each
 * frame until the name exists or the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class NamedActionHandler : MonoBehaviour
{
    private Dictionary<string, NamedAction> namedActions = new Dictionary<string, NamedAction>();
    
    public  Dictionary<string, NamedAction> NamedActions => namedActions;

    public void AddNamedAction(NamedAction action)
    {
        if (action == null)
        {
            Debug.LogError("Action was null");
            return;
        }
            
        if (namedActions == null)
            namedActions = new Dictionary<string, NamedAction>();
        
        // Keys are lower-cased, so "Door" and "door" share one entry; every lookup lower-cases the
        // name too.
        string key = action.name.ToLower();
        if (!namedActions.ContainsKey(key))
        {
            namedActions[key] = action;
        }
        else
        {
            // The stored action keeps its own name and triggerOnce flag; only the new events are
            // chained onto it.
            NamedAction existingAction = namedActions[key];
            
            if (action.onActivate != null)
            {
                if (existingAction.onActivate == null)
                    existingAction.onActivate = new UnityEvent();
                
                // The listener calls the new action's event at invoke time, so listeners added to
                // that event later also fire through the stored action.
                existingAction.onActivate.AddListener(() => action.onActivate.Invoke());
            }
                
            if (action.onUpdateFloat != null)
            {
                if (existingAction.onUpdateFloat == null)
                    existingAction.onUpdateFloat = new UnityEvent<float>();
                
                existingAction.onUpdateFloat.AddListener((value) => action.onUpdateFloat.Invoke(value));
            }
        }
    }

    public bool InvokeNamedAction(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return false;
        
        string key = name.ToLower();
        if (namedActions.ContainsKey(key))
        {
            Debug.Log($"Invoking {key} named action");
            namedActions[key].onActivate?.Invoke();
            if (namedActions[key].triggerOnce)
            {
                // Removed after the event has run, so its listeners fire once before the entry
                // disappears.
                RemoveNamedAction(key);
            }
            return true;
        }
        else
        {
            Debug.Log($"could not find {key} named action");
            return false;
        }
    }
    public bool InvokeNamedActionFloat(string name, float value)
    {
        string key = name.ToLower();
        if (namedActions.ContainsKey(key))
        {
            namedActions[key].onUpdateFloat?.Invoke(value);
            if(namedActions[key].triggerOnce)
            {
                // Plain and float invokes share one entry, so a triggerOnce action removed here is
                // gone for both.
                RemoveNamedAction(key);
            }
            return true;
        }
        else
        {
            Debug.Log($"could not find {key} named action");
            return false;
        }
    }

    public void InvokeNamedActionDuration(string name, float duration)
    {
        StartCoroutine(NamedActionDurationLogic(name, duration));
    }

    /// <summary>
    /// Polls once per frame, so an action registered later within the duration still fires; it
    /// stops at the first successful invoke, and each failed attempt logs a message.
    /// </summary>
    private IEnumerator NamedActionDurationLogic(string name, float duration)
    {
        float time = 0;

        while (time < duration)
        {
            time += Time.deltaTime;

            if (InvokeNamedAction(name))
            {
                break;
            }
            yield return null;
        }
    }

    public void RemoveNamedAction(string name)
    {
        if (namedActions == null) return;
        
        string key = name.ToLower();
        if (namedActions.ContainsKey(key))
        {
            namedActions.Remove(key);
        }
    }
}

[System.Serializable]
public class NamedAction
{
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("Name")] public string name;
    [Tooltip("This removes it from the list after its triggered")] public bool triggerOnce;
    public UnityEvent onActivate;
    public UnityEvent<float> onUpdateFloat;
    
    public void Activate()
    {
        onActivate?.Invoke();
    }
    
    public void UpdateFloat(float value)
    {
        onUpdateFloat?.Invoke(value);
    }
}
