using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// Both out parameters must be assigned on every path, as C# requires for out.
    /// </summary>
    public interface IMoverController
    {
        /// <summary>
        /// Tells the Mover rigidbody where to go and what rotation to face during its current update
        /// </summary>
        void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime);
    }
}
