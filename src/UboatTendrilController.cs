/*
 * Slides a tendril down along its local down axis when a collider tagged TendrilsFire enters while
 * the fire hand is active, and back up when that collider leaves or the hand turns off. Both end
 * positions are cached once in world space at Start. MoveDown and MoveUp set hasMovedDown and run
 * one MoveWithLerp coroutine, stopping any move in flight so the tendril reverses from where it
 * is; moveCoroutine is cleared when a move ends.
 */
using NaughtyAttributes;
using UnityEngine;

public class UboatTendrilController : MonoBehaviour
{
    [SerializeField]
    private float moveDownDistance = 0.55f;

    [ShowNonSerializedField]
    private float moveDuration = 0.9f;

    [ShowNonSerializedField]
    private bool hasMovedDown = false;
    
    private Transform startingTransform;

    private Vector3 startPosition;
    private Vector3 downPosition;

    private Coroutine moveCoroutine;

    private bool fireHandActive => FireHandViewmodel.fireHandActive;

    private void Start()
    {
        startPosition = transform.position;
        downPosition = startPosition - transform.up * moveDownDistance;
    }

    private void Update()
    {
        // A lowered tendril moves back up once the hand is off.
        if (!fireHandActive && hasMovedDown)
        {
            MoveUp();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TendrilsFire") && fireHandActive)
        {
            MoveDown();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("TendrilsFire") && fireHandActive)
        {
            MoveUp();
        }
    }

    public void MoveDown()
    {
        // Skips only when already down and idle; a move still running is restarted toward the down
        // position.
        if (hasMovedDown && moveCoroutine == null)
            return;

        hasMovedDown = true;

        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        moveCoroutine = StartCoroutine(MoveWithLerp(downPosition));
    }

    public void MoveUp()
    {
        if (!hasMovedDown && moveCoroutine == null)
            return;

        hasMovedDown = false;

        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        moveCoroutine = StartCoroutine(MoveWithLerp(startPosition));
    }

    private System.Collections.IEnumerator MoveWithLerp(Vector3 targetPosition)
    {
        Vector3 startPos = transform.position;
        float distanceToTarget = Vector3.Distance(startPos, targetPosition);
        float totalDistance = Vector3.Distance(startPosition, downPosition);
        // Time scales with the distance left, so a reversal partway takes part of the full time:
        // with 0.55 down and 0.9 s, 0.275 remaining gives 0.45 s. The 0.1 s floor covers very
        // short moves.
        float adjustedDuration = (distanceToTarget / totalDistance) * moveDuration;

        adjustedDuration = Mathf.Max(adjustedDuration, 0.1f);

        float elapsedTime = 0f;

        while (elapsedTime < adjustedDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / adjustedDuration;
            // cubic Hermite for ease in-out
            t = t * t * (3f - 2f * t);

            transform.position = Vector3.Lerp(startPos, targetPosition, t);
            yield return null;
        }

        // Snaps to the target, since the eased step on the last frame can stop short of it.
        transform.position = targetPosition;
        moveCoroutine = null;
    }
}
