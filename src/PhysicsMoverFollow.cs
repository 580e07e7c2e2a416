/*
 * Registers itself in Awake as its PhysicsMover's controller. On each mover update it returns
 * followTransform's current position and rotation as the goal, so the mover tracks that transform.
 */
using KinematicCharacterController;
using UnityEngine;

[RequireComponent(typeof(PhysicsMover))]
public class PhysicsMoverFollow : MonoBehaviour, IMoverController
{
    [SerializeField] Transform followTransform;

    PhysicsMover mover;

    void Awake()
    {
        mover = GetComponent<PhysicsMover>();
        mover.MoverController = this;
    }

    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        goalPosition = followTransform.position;
        goalRotation = followTransform.rotation;
    }
}
