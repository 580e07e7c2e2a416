using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// Interface for Character Controller
    /// </summary>
    public interface ICharacterController
    {
        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is called before the character begins its movement update
        /// </summary>
        void BeforeCharacterUpdate(float deltaTime);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is where you tell your character what its rotation should be right now. 
        /// This is the ONLY place where you should set the character's rotation
        /// </summary>
        void UpdateRotation(ref Quaternion currentRotation, float deltaTime);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is where you tell your character what its velocity should be right now. 
        /// This is the ONLY place where you can set the character's velocity
        /// </summary>
        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle) This is called after the
        /// motor has finished its ground probing, so the grounding status is current here. It is
        /// the place to compare the new grounding with the previous one, for example to react to
        /// landing or leaving the ground. Rotation and velocity are requested later, through
        /// UpdateRotation and UpdateVelocity.
        /// </summary>
        void PostGroundingUpdate(float deltaTime);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is called after the character has finished its movement update
        /// </summary>
        void AfterCharacterUpdate(float deltaTime);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// Tells the Character Controller if it should be considering this hit as a valid ground for the motor
        /// </summary>
        bool IsColliderValidForCollisions(Collider coll);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is called when the motor's ground probing detects a ground hit. You can override the motor's ForceUnground,
        /// StableGroundMaxSlopeAngle and LedgeAndDenivelationOnGround properties here
        /// </summary>
        void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is called when the motor's movement logic detects a hit, BEFORE it is processed.
        /// You can override the motor's ForceUnground, StableGroundMaxSlopeAngle and LedgeAndDenivelationOnGround properties here.
        /// </summary>
        void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is called after the motor has finished everything in its update, and handed over a hit report to the character controller for that hit.
        /// You can use this method as an extra hit detection loop, and you can choose to make the motor reproject its velocity again with ProjectVelocityOnHits().
        /// </summary>
        void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport);

        /// <summary>
        /// (Called by KinematicCharacterMotor during its update cycle)
        /// This is called when the character detects a hit during its movement phase while SafeMovement is enabled
        /// </summary>
        void OnDiscreteCollisionDetected(Collider hitCollider);
    }
}
