/*
 * Fires three inspector-assigned UnityEvents: at scene start, on enable and on disable. Each
 * firing is logged with the object's name. The start event can be delayed through a coroutine.
 * Disabling the object stops that coroutine, so a delayed start event that has not fired yet is
 * dropped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class OnLoadEvent : MonoBehaviour
{
    [SerializeField] UnityEvent onLoadEvent = new UnityEvent();
    [SerializeField] UnityEvent onGameobjectEnable = new UnityEvent();
    [SerializeField] UnityEvent onGameobjectDisable = new UnityEvent();
    /// <summary>
    /// Shown in the inspector only when useDelay is ticked.
    /// </summary>
    [SerializeField] [ShowIf("useDelay")] float delay = 1f;
    [SerializeField] bool useDelay;




    void Start()
    {   if (onLoadEvent == null) { return; }

        if (useDelay) { StartCoroutine(DelayedInvoke()); }
        else
        {
            onLoadEvent?.Invoke();
            Debug.Log("Load event was called by " + this.gameObject.name, this.gameObject);
        }
    }

    void OnDisable()
    {
        if (onGameobjectDisable == null) { return; }

        onGameobjectDisable?.Invoke();
        Debug.Log("Disable event was called by " + this.gameObject.name, this.gameObject);
        // Cancels a pending DelayedInvoke. It is not restarted on re-enable, because Start runs
        // only once.
        StopAllCoroutines();
    }

    void OnEnable()
    {
        if (onGameobjectEnable == null) { return; }

        onGameobjectEnable?.Invoke();
        Debug.Log("Enable event was called by " + this.gameObject.name, this.gameObject);
    }

    IEnumerator DelayedInvoke()
    {
        yield return new WaitForSeconds(delay);

        onLoadEvent?.Invoke();
        Debug.Log("Load event was called by " + this.gameObject.name, this.gameObject);
        yield return null;
    }
}
