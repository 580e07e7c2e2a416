using UnityEngine;
#pragma warning disable 0618

namespace KinematicCharacterController
{
    /// <summary>
    /// All the data that results from a call to KinematicCharacterMotor.SimulateMove(). 
    /// </summary>
    [System.Serializable]
    public struct KinematicCharacterMotorState
    {
        /// <summary>
        /// The position of the motor after a SimulateMove() call
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// The rotation of the motor after a SimulateMove() call
        /// </summary>
        public Quaternion Rotation;
        /// <summary>
        /// The base velocity of the motor at the end of a SimulateMove() call
        /// </summary>
        public Vector3 BaseVelocity;
        /// <summary>
        /// Whether or not the motor had to be unground during the SimulateMove() call
        /// </summary>
        public bool MustUnground;
        /// <summary>
        /// How long the motor will have to stay unground during movement calculations
        /// </summary>
        public float MustUngroundTime;
        /// <summary>
        /// Whether or not the motor found ground hits during a specific phase of its movement iterations
        /// </summary>
        public bool LastMovementIterationFoundAnyGround;
        /// <summary>
        /// The ground status of the motor after a SimulateMove() call
        /// </summary>
        public CharacterTransientGroundingReport GroundingStatus;
        /// <summary>
        /// The rigidbody attached under the motor's ground contact point, at the end of a SimulateMove() call
        /// </summary>
        public Rigidbody AttachedRigidbody;
        /// <summary>
        /// The linear velocity of the rigidbody attached under the motor's feet
        /// </summary>
        public Vector3 AttachedRigidbodyVelocity;
    }
}
