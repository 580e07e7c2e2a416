/*
 * Lets a PhysicsMover follow a separate target object. On each physics step, UpdateMovement hands
 * the mover the target's world position and rotation, so moving that object moves this one. If no
 * target is assigned, Awake creates one at this object's pose under the same parent.
 */
using KinematicCharacterController;
using UnityEngine;

[RequireComponent(typeof(PhysicsMover))]
public class GenericPhysicsMover : MonoBehaviour, IMoverController
{
    public GameObject dummyObject;
    PhysicsMover mover;

    private void Awake()
    {
        mover = GetComponent<PhysicsMover>();
        mover.MoverController = this;

        if (dummyObject != null) return;
        dummyObject = Instantiate(new GameObject(), transform.position, transform.rotation);

        if (transform.parent != null) dummyObject.transform.parent = transform.parent;
    }

    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        goalPosition = dummyObject.transform.position;
        goalRotation = dummyObject.transform.rotation;
    }
}
