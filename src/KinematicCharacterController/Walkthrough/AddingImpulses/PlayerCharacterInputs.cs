/*
 * Input snapshot: float forward and right axes, camera rotation and a jump flag.
 */
using UnityEngine;

namespace KinematicCharacterController.Walkthrough.AddingImpulses
{
    public struct PlayerCharacterInputs
    {
        public float MoveAxisForward;
        public float MoveAxisRight;
        public Quaternion CameraRotation;
        public bool JumpDown;
    }
}
