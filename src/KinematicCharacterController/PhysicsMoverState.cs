/*
 * Serializable snapshot of position, rotation, velocity and angular velocity. A default instance
 * has an all-zero Rotation, not the identity quaternion.
 */
using UnityEngine;
#pragma warning disable 0618

namespace KinematicCharacterController
{
    [System.Serializable]
    public struct PhysicsMoverState
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Velocity;
        public Vector3 AngularVelocity;
    }
}
