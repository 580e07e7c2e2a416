/*
 * Acts as the controller for a kinematic PhysicsMover, giving it a goal pose on each update: the
 * position in wantedMovePos and the object's current rotation.
 */
using KinematicCharacterController;
using UnityEngine;

public class BoatMover : MonoBehaviour, IMoverController
{
    [HideInInspector]
    public Vector3 wantedMovePos;
    [SerializeField]
    private PhysicsMover _mover;
    public PhysicsMover Mover => _mover;


    /// <summary>
    /// Starting the goal at the current position keeps the mover from heading to the world origin
    /// before any goal is set.
    /// </summary>
    private void Start() {
        // Save the initial pos
        wantedMovePos = transform.position;
        _mover.MoverController = this;
    }

    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        goalPosition = wantedMovePos;
        goalRotation = this.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
