/*
 * Moves a kinematic platform back and forth between two transforms. The PhysicsMover calls
 * UpdateMovement on each physics step to get the target pose. On each arrival the platform stops,
 * and after waitTime the Waiting coroutine flips the direction and lets it move again. With
 * isAutomatic off, nothing moves until StartMove or ToggleCanMove is called, but every arrival
 * still schedules the next leg through Waiting.
 */
using System.Collections;
using KinematicCharacterController;
using UnityEngine;

[RequireComponent(typeof(PhysicsMover))]
public class GenericMovingPlatform : MonoBehaviour, IMoverController
{
    [SerializeField] Transform startPos;
    [SerializeField] Transform endPos;
    [SerializeField] float waitTime = 2f;
    [SerializeField] float movespeed = 5f;
    [SerializeField] bool isAutomatic = true;

    PhysicsMover mover;

    bool moveTowardsEnd = true;
    bool canMove;

    Vector3 pos;

    void Start()
    {
        mover = GetComponent<PhysicsMover>();
        mover.MoverController = this;

        // Detaching the waypoints keeps them fixed in the world. As children they would travel
        // with the platform.
        startPos.parent = null;
        endPos.parent = null;

        transform.position = startPos.position;
        pos = transform.position;

        if (isAutomatic)
            StartCoroutine(Waiting());
    }

    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        if (canMove)
        {
            // MoveTowards never overshoots, and each step is movespeed times the physics delta.
            // For example, speed 5 at a 0.02 s step moves 0.1 units.
            pos = Vector3.MoveTowards(transform.position, moveTowardsEnd ? endPos.position : startPos.position, movespeed * deltaTime);
        }

        goalPosition = pos;
        goalRotation = moveTowardsEnd ? endPos.rotation : startPos.rotation;

        // Arrival counts within 0.2 units. canMove is cleared before Waiting starts, so only one
        // wait runs per arrival.
        if (Vector3.Distance(transform.position, moveTowardsEnd ? endPos.position : startPos.position) < 0.2f && canMove)
        {
            canMove = false;
            StartCoroutine(Waiting());
        }

    }

    public void ToggleCanMove() => canMove = !canMove;

    public void StartMove()
    {
        if (!canMove)
        {
            moveTowardsEnd = !moveTowardsEnd;
            canMove = true;
        }
    }

    IEnumerator Waiting()
    {
        yield return new WaitForSeconds(waitTime);
        moveTowardsEnd = !moveTowardsEnd;
        canMove = true;
    }
}
