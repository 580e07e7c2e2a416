/*
 * While active, measures the distance to objectToCheckDistance each frame and invokes onTrigger
 * when it is within distanceForTrigger. With triggerOnce, the first hit deactivates the component.
 * Without it, the event fires on every frame the object stays in range.
 */
using UnityEngine;
using UnityEngine.Events;

public class DistanceToObjectTrigger : MonoBehaviour
{
    [SerializeField] private GameObject objectToCheckDistance;
    [SerializeField] private float distanceForTrigger;

    [SerializeField] private UnityEvent onTrigger;

    [SerializeField] private bool isActive = true;
    [SerializeField] private bool triggerOnce = true;

    [SerializeField] private bool debugMessages;
    void Update()
    {
        if (!isActive) return;

        CheckDistance();
    }

    private void CheckDistance()
    {
        if (objectToCheckDistance == null) return;

        // Measured between world positions, and the boundary counts: a distance equal to
        // distanceForTrigger triggers.
        float distance = Vector3.Distance(transform.position, objectToCheckDistance.transform.position);

        if (debugMessages)
        {
            Debug.Log("Distance is : " + distance);
        }

        if (distance <= distanceForTrigger)
        {
            WithinDistance();
        }
    }

    private void WithinDistance()
    {
        if (triggerOnce)
        {
            // This stops all further checks in Update; no code in this class sets it back to true.
            isActive = false;

            Debug.Log("Triggered, setting isActive to : " + isActive);
        }
        onTrigger.Invoke();

        Debug.Log("Invoked onTrigger");
    }
}
