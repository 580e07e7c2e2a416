/*
 * Hides a list of objects for a while: DisableAction deactivates each object, waits
 * timeUntilEnable seconds of scaled time, reactivates them all and raises onEnable, while
 * waitingForEnable shows the wait in the Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class GenericEnableDelayAction : MonoBehaviour
{
    [SerializeField] private List<GameObject> objectsToEnableDelay;
    [SerializeField] private float timeUntilEnable = 2f;
    [SerializeField] private UnityEvent onEnable;
    [ReadOnly][SerializeField] private bool waitingForEnable;

    [Button("Test activate")]
    public void DisableAction()
    {
        // Each call starts its own coroutine, so overlapping calls re-enable the objects at
        // separate times.
        StartCoroutine(EnableAgain());
    }

    private IEnumerator EnableAgain()
    {
        foreach (var o in objectsToEnableDelay)
        {
            o.SetActive(false);
        }
        waitingForEnable = true;
        yield return new WaitForSeconds(timeUntilEnable);
        foreach (var o in objectsToEnableDelay)
        {
            o.SetActive(true);
        }
        waitingForEnable = false;
        onEnable.Invoke();
    }
}
