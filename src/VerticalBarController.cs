/*
 * Eases a pointer along the line from startPos to endPos toward a target between −1 and 1, where
 * −1 is startPos and 1 is endPos. Start and ResetBar both set the target to 0.95.
 */
using UnityEngine;

public class VerticalBarController : MonoBehaviour
{
    [SerializeField] private Transform startPos;
    [SerializeField] private Transform endPos;
    [SerializeField] private GameObject pointerObject;
    [SerializeField] private float moveSpeed = 1f;

    [SerializeField] private float solvedTarget;
    [Range(-1f,1f)]
    [SerializeField] private float targetPos;
    [SerializeField] public bool shouldMovePointer = true;


    private void Start()
    {
        // Overrides any target set in the inspector.
        targetPos = 0.95f;
    }
    private void Update()
    {
        if (shouldMovePointer)
        {
            MovePointer();
        }
    }

    public void ChangeTargetPos(float storedPos)
    {
        // Values below −1 wrap to the top end. Values above 1 pass through unchanged, and
        // Vector3.Lerp clamps them to endPos.
        if (storedPos < -1)
        {
            storedPos = 1f;
        }
        targetPos = storedPos;
    }

    public void ResetBar()
    {
        targetPos = 0.95f;
    }

    private void MovePointer()
    {
        // (targetPos + 1) / 2 maps −1..1 onto 0..1; for example, 0.95 gives 0.975, close to
        // endPos.
        Vector3 movePos = Vector3.Lerp(startPos.position, endPos.position, (targetPos + 1f) / 2);
        // Each frame the pointer covers Time.deltaTime × moveSpeed of the remaining gap, so it
        // slows as it nears the target. At moveSpeed 1 and 60 fps that is about 1.7% per frame.
        pointerObject.transform.position = Vector3.Lerp(pointerObject.transform.position,
            movePos, Time.deltaTime * moveSpeed);
    }
}
