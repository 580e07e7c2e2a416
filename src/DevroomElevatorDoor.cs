/*
 * Animates two door halves between a closed pose captured in Start and an open pose, following
 * doorCurve over openTime seconds. In the open pose the halves are shifted 0.375 along local x in
 * opposite directions and set to a fixed scale. OpenDoor is ignored while the doors move.
 * CloseDoor interrupts any movement and starts from the current pose, so closing mid-open turns
 * the doors back smoothly. portal and portalPoint are exposed for DevroomPrefabInstance to pair
 * with another door.
 */
using System.Collections;
using UnityEngine;

public class DevroomElevatorDoor : MonoBehaviour
{
    [SerializeField] private Transform leftDoor;
    [SerializeField] private Transform rightDoor;

    [SerializeField] private float openTime = 1f;

    [SerializeField] private AnimationCurve doorCurve;

    private bool isOpen;
    private bool isMoving;

    private Vector3 leftDoorClosedPosition;
    private Vector3 rightDoorClosedPosition;

    private Vector3 leftDoorOpenPosition;
    private Vector3 rightDoorOpenPosition;

    // Store initial and open scale values
    private Vector3 leftDoorClosedScale;
    private Vector3 rightDoorClosedScale;

    private Vector3 leftDoorOpenScale;
    private Vector3 rightDoorOpenScale;

    public Portal portal;

    public GameObject portalPoint;
    void Start()
    {
        // Store initial doors position and scale
        leftDoorClosedPosition = leftDoor.localPosition;
        rightDoorClosedPosition = rightDoor.localPosition;

        leftDoorClosedScale = leftDoor.localScale;
        rightDoorClosedScale = rightDoor.localScale;

        // The left door moves +x and the right door -x in their parents' local space.
        Vector3 offset = new Vector3(0.375f, 0, 0);

        leftDoorOpenPosition = leftDoorClosedPosition + offset;
        rightDoorOpenPosition = rightDoorClosedPosition - offset;

        // Both halves take this exact scale; it is not a multiple of their closed scale.
        Vector3 openScale = new Vector3(0.17441f, 1, 0.62089f);

        leftDoorOpenScale = openScale;
        rightDoorOpenScale = openScale;
    }

    void Update()
    {
        
    }

    public void OpenDoor()
    {
        // Calls are ignored while the doors are moving.
        if (isMoving) return;

        StartCoroutine(MoveDoor(
            leftDoorClosedPosition, rightDoorClosedPosition,
            leftDoorClosedScale, rightDoorClosedScale,

            leftDoorOpenPosition, rightDoorOpenPosition,
            leftDoorOpenScale, rightDoorOpenScale
            ));

        // isOpen changes at once, not when the animation ends.
        isOpen = true;
    }

    public void CloseDoor()
    {
        // Stops every coroutine on this component, including a running MoveDoor.
        if (isMoving) StopAllCoroutines();

        StartCoroutine(MoveDoor(
            leftDoor.localPosition, rightDoor.localPosition,
            leftDoor.localScale, rightDoor.localScale,

            leftDoorClosedPosition, rightDoorClosedPosition,
            leftDoorClosedScale, rightDoorClosedScale
            ));
        // Set at once, like in OpenDoor, before the doors finish moving.
        isOpen = false;
    }

    private IEnumerator MoveDoor(
        Vector3 leftStartPos, Vector3 rightStartPos,
        Vector3 leftStartScale, Vector3 rightStartScale,

        Vector3 leftEndPos, Vector3 rightEndPos,
        Vector3 leftEndScale, Vector3 rightEndScale)
    {
        isMoving = true;

        float elapsedTime = 0;

        // Progress runs from 0 up to just below 1, and the curve reshapes it. With openTime 1 and
        // a linear curve, 0.5 s in gives curve value 0.5, so each door is halfway. Lerp clamps
        // curve values outside 0 to 1.
        while (elapsedTime < openTime)
        {
            float progress = elapsedTime / openTime;
            float curveValue = doorCurve.Evaluate(progress);

            leftDoor.localPosition = Vector3.Lerp(leftStartPos, leftEndPos, curveValue);
            rightDoor.localPosition = Vector3.Lerp(rightStartPos, rightEndPos, curveValue);

            leftDoor.localScale = Vector3.Lerp(leftStartScale, leftEndScale, curveValue);
            rightDoor.localScale = Vector3.Lerp(rightStartScale, rightEndScale, curveValue);

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The last frame in the loop stops short of progress 1, so the end pose is set exactly
        // here.
        leftDoor.localPosition = leftEndPos;
        rightDoor.localPosition = rightEndPos;

        leftDoor.localScale = leftEndScale;
        rightDoor.localScale = rightEndScale;

        isMoving = false;
    }
}
