using UnityEngine;

namespace KinematicCharacterController.Examples
{
    public struct PlayerCharacterInputs
    {
        /// <summary>
        /// Axes are floats here, unlike the per-direction flags in BridezoPlayerCharacterInputs.
        /// </summary>
        public float MoveAxisForward;
        public float MoveAxisRight;
        public Quaternion CameraRotation;
        public bool JumpDown;
        public bool CrouchDown;
        public bool CrouchUp;
    }
}
