/*
 * Moves this object toward a target each frame until it is within finishedDistance, then invokes
 * onAtTarget and can snap it back to its start. The target is either the assigned object or the
 * player camera, read again every frame. Speed ramps in over speedLerpDuration along speedCurve.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class MoveTowardsPos : MonoBehaviour
{
    [SerializeField] private float speed = 5f;

    [SerializeField] private bool moveTowardsPlayer;

    /// <summary>
    /// Read again every frame, so a moving target is followed.
    /// </summary>
    private GameObject targetObject
    {
        get
        {
            if (!moveTowardsPlayer)
            {
                return objectToMoveTo;
            }
            
            return PlayerData.instace.playerCameraTransform.gameObject;
        }
    }

    [HideIf("moveTowardsPlayer")]
    [SerializeField] private GameObject objectToMoveTo;

    [Range(0.05f, 5)]
    [SerializeField] private float finishedDistance = 0.25f;

    [SerializeField] private bool returnToStart;
    [SerializeField] private AnimationCurve speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField] private float speedLerpDuration = 1;
    public UnityEvent onAtTarget;

    private bool isActive;

    private Vector3 startPos;
    private Transform startParent;

    private void Start()
    {
        // The start pose and parent are recorded once, so returnToStart restores them even if the
        // object was reparented since.
        startPos = this.transform.position;
        startParent = transform.parent;
    }

    public void StartMoving()
    {
        // Ignored while a move runs, so at most one MoveLogic coroutine exists at a time.
        if(isActive) return;

        isActive = true;
        StartCoroutine(MoveLogic());
    }

    IEnumerator MoveLogic()
    {
        float moveStartTime = Time.time;

        while (isActive)
        {
            // With speedLerpDuration 1 and the default linear curve, speed is 0 at the start, 2.5
            // after 0.5 s and the full 5 from 1 s on.
            float timer = Mathf.Clamp01((Time.time - moveStartTime) / speedLerpDuration);
            float speedMultiplier = speedCurve.Evaluate(timer);
            float currentSpeed = speed * speedMultiplier;

            transform.position = Vector3.MoveTowards(transform.position, targetObject.transform.position, currentSpeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, targetObject.transform.position) < finishedDistance)
            {
                if (isActive)
                {
                    isActive = false;
                    onAtTarget.Invoke();

                    if (returnToStart)
                    {
                        // The parent is restored before the world position is set, so the object
                        // ends at startPos under its original parent.
                        transform.parent = startParent;
                        transform.position = startPos;
                    }
                }
            }

            yield return null;
        }
    }
}
