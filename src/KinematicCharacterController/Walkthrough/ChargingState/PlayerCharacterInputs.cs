/*
 * Input snapshot: two float move axes, camera rotation, and flags for jump, crouch down, crouch up
 * and charging down.
 */
using UnityEngine;

namespace KinematicCharacterController.Walkthrough.ChargingState
{
    public struct PlayerCharacterInputs
    {
        public float MoveAxisForward;
        public float MoveAxisRight;
        public Quaternion CameraRotation;
        public bool JumpDown;
        public bool CrouchDown;
        public bool CrouchUp;
        public bool ChargingDown;
    }
}
