/*
 * Moves its object once, after an optional delay, in a straight line from where it is toward a
 * target point, with progress shaped by an animation curve. In Start it looks up two sibling
 * trigger objects by name under its parent. When the move ends it can destroy itself together with
 * those triggers.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;

public class Stalker : MonoBehaviour
{
    [Header("Movement Points")]
    public Transform targetPoint;
    public Transform startPoint;
    public float startDelay;

    [Header("Movement Settings")]
    public float moveSpeed = 0.3f;
    [InfoBox("Animation curve to control the interpolation of the movement. Modify this curve to adjust acceleration and deceleration.", EInfoBoxType.Normal)]
    public AnimationCurve moveCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Destruction Settings")]
    public bool destroyOnComplete;
    private GameObject triggerArea;
    private GameObject triggerAreaDestroy;
    private bool hasMoved;

    void Start()
    {
        if (transform.parent != null)
        {
            // Transform.Find with a plain name searches only the parent's direct children, so the
            // triggers must be siblings of this object.
            Transform triggerAreaTransform = transform.parent.Find("Trigger_Area");
            Transform triggerAreaCloseTransform = transform.parent.Find("Trigger_Area_Destroy");
            triggerArea = triggerAreaTransform != null ? triggerAreaTransform.gameObject : null;
            triggerAreaDestroy = triggerAreaCloseTransform != null ? triggerAreaCloseTransform.gameObject : null;
            if (triggerArea == null)
                Debug.LogWarning("Trigger_Area not found as a child of the parent.");
            if (triggerAreaDestroy == null)
                Debug.LogWarning("Trigger_Area_Close not found as a child of the parent.");
        }
        else
        {
            Debug.LogWarning("This GameObject has no parent, so Trigger_Area and Trigger_Area_Close cannot be found.");
        }
    }

    public void MoveObject()
    {
        // The flag makes the move one-shot, so later calls are ignored even after the move has
        // finished.
        if (hasMoved) return;

        // This moves the referenced start point object itself to this object's current position,
        // so the path always begins where the object stands.
        startPoint.position = transform.position;
        StartCoroutine(MoveCoroutine());
        hasMoved = true;
    }

    IEnumerator MoveCoroutine()
    {
        if (startDelay > 0f)
            yield return new WaitForSeconds(startDelay);

        // The distance is read once, after any delay, so moving either point during travel changes
        // the interpolation ends but not the timing. For example, 3 units at moveSpeed 0.3 takes
        // 10 seconds.
        float journeyLength = Vector3.Distance(startPoint.position, targetPoint.position);
        float startTime = Time.time;

        while (true)
        {
            // Progress comes from time elapsed since the start rather than summed frame steps, so
            // frame-rate spikes do not make it drift.
            float distCovered = (Time.time - startTime) * moveSpeed;
            float fractionOfJourney = distCovered / journeyLength;
            float curvedProgress = moveCurve.Evaluate(fractionOfJourney);  // Curve-based interpolation
            transform.position = Vector3.Lerp(startPoint.position, targetPoint.position, curvedProgress);

            if (fractionOfJourney >= 1f)
            {
                // Snapping to the exact target keeps the end position from depending on the
                // curve's value at or past 1.
                transform.position = targetPoint.position;
                break;
            }

            yield return null;
        }

        if (destroyOnComplete)
            DestroyStalker();
    }

    public void DestroyStalker()
    {
        // Each trigger is destroyed only if Start found it.
        if (triggerArea != null) Destroy(triggerArea);
        if (triggerAreaDestroy != null) Destroy(triggerAreaDestroy);
        Destroy(gameObject);
    }
}
