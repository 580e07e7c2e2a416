/*
 * Moves an elevator between a bottom and a top point by moving the dummyObject of a
 * GenericPhysicsMover on elevatorRoot. Awake caches the mover and its dummy object and records the
 * bottom point, disabling the component if either is missing. Each RaisePlatform call starts one
 * coroutine that travels to the end opposite the last arrival, with speed scaled by a curve over
 * progress. The coroutine then snaps to the end, fires the matching event and flips isAtTop, and
 * calls made during a move are ignored.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class ChurchElevator : MonoBehaviour
{
    [BoxGroup("Elevator Settings")]
    [Label("Elevator Root")]
    [SerializeField] private GameObject elevatorRoot;

    [BoxGroup("Elevator Settings")]
    [Label("Bottom Position")]
    [Tooltip("Optional transform indicating the starting lowered position. If null, initial position is used.")]
    [SerializeField] private Transform bottomPosition;

    [BoxGroup("Elevator Settings")]
    [Label("Top Position")]
    [Tooltip("Transform indicating the final raised position of the elevator.")]
    [SerializeField] private Transform topPosition;

    [BoxGroup("Elevator Settings")]
    [Label("Base Speed")]
    [Tooltip("Base movement speed multiplier for raising/lowering.")]
    [SerializeField] private float baseSpeed = 1f;

    [BoxGroup("Elevator Settings")]
    [Label("Speed Curve")]
    [Tooltip("Defines elevator speed over progress from 0 (start) to 1 (end).")]
    [SerializeField] private AnimationCurve speedCurve = AnimationCurve.EaseInOut(0, 1, 1, 1);

    [BoxGroup("Elevator Settings")]
    [Label("Arrival Threshold")]
    [Tooltip("Distance threshold to snap to destination and stop moving.")]
    [SerializeField] private float arrivalThreshold = 0.01f;

    [BoxGroup("Events")]
    [Label("On Arrived Top")]
    [SerializeField] private UnityEvent onArrivedTop;

    [BoxGroup("Events")]
    [Label("On Arrived Bottom")]
    [SerializeField] private UnityEvent onArrivedBottom;

    private GenericPhysicsMover genericMover;
    private GameObject dummyObject;
    private Vector3 bottomPositionVector;
    private bool isRaising = false;
    private bool isAtTop = false;

    private void Awake()
    {
        genericMover = elevatorRoot?.GetComponent<GenericPhysicsMover>();
        if (genericMover == null)
        {
            Debug.LogError($"GenericPhysicsMover component not found on Elevator Root '{name}'");
            enabled = false;
            return;
        }

        dummyObject = genericMover.dummyObject;
        if (dummyObject == null)
        {
            Debug.LogError($"dummyObject is null in GenericPhysicsMover on Elevator Root '{name}'");
            enabled = false;
            return;
        }

        // Recorded once; without bottomPosition, the dummy's starting position becomes the bottom.
        bottomPositionVector = bottomPosition != null ? bottomPosition.position : dummyObject.transform.position;
    }

    [Button("Toggle Elevator")]
    public void RaisePlatform()
    {
        // isRaising stops a second coroutine, and the dummyObject check covers calls made after
        // Awake disabled the component, since disabling does not block public calls.
        if (isRaising || dummyObject == null || topPosition == null) return;

        isRaising = true;
        StartCoroutine(RaiseRoutine());
    }

    private IEnumerator RaiseRoutine()
    {
        // The direction comes from the last arrival, so this routine also lowers the elevator.
        bool movingUp = !isAtTop;

        Vector3 startPos = dummyObject.transform.position;
        Vector3 endPos = movingUp ? topPosition.position : bottomPositionVector;

        float totalDistance = Vector3.Distance(startPos, endPos);

        while (Vector3.Distance(dummyObject.transform.position, endPos) > arrivalThreshold)
        {
            float traveledDistance = Vector3.Distance(startPos, dummyObject.transform.position);
            // Progress comes from the distance travelled so far: 1 of 4 units gives 0.25.
            float progress = totalDistance > 0f ? traveledDistance / totalDistance : 1f;

            // A curve value of 0 at progress 0 would leave the elevator at its start, because
            // progress only grows once it has moved.
            float curveMultiplier = speedCurve.Evaluate(progress);
            float moveSpeed = baseSpeed * curveMultiplier;

            dummyObject.transform.position = Vector3.MoveTowards(
                dummyObject.transform.position,
                endPos,
                moveSpeed * Time.deltaTime);

            yield return null;
        }
        
        // Closes the gap of up to arrivalThreshold that remains when the loop exits.
        dummyObject.transform.position = endPos;

        if (movingUp)
            onArrivedTop?.Invoke();
        else
            onArrivedBottom?.Invoke();

        // State changes only after the events, so a handler that calls RaisePlatform is ignored
        // because isRaising is still true.
        isAtTop = movingUp;
        isRaising = false;
    }
}
