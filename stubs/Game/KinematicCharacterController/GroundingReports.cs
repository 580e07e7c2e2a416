// Replacement for Kinematic Character Controller's hit and grounding report structs, with the fields the game reads.
using UnityEngine;

namespace KinematicCharacterController
{
    public struct HitStabilityReport
    {
        public bool IsStable;
    }

    public struct CharacterGroundingReport
    {
        public bool FoundAnyGround;
        public bool IsStableOnGround;
        public bool SnappingPrevented;
        public Vector3 GroundNormal;
        public Vector3 InnerGroundNormal;
        public Vector3 OuterGroundNormal;
        public Collider GroundCollider;
        public Vector3 GroundPoint;
    }

    // The grounding state without the collider and point, as kept between two updates.
    [System.Serializable]
    public struct CharacterTransientGroundingReport
    {
        public bool FoundAnyGround;
        public bool IsStableOnGround;
        public bool SnappingPrevented;
        public Vector3 GroundNormal;
        public Vector3 InnerGroundNormal;
        public Vector3 OuterGroundNormal;

        public void CopyFrom(CharacterGroundingReport report)
        {
            FoundAnyGround = report.FoundAnyGround;
            IsStableOnGround = report.IsStableOnGround;
            SnappingPrevented = report.SnappingPrevented;
            GroundNormal = report.GroundNormal;
            InnerGroundNormal = report.InnerGroundNormal;
            OuterGroundNormal = report.OuterGroundNormal;
        }
    }
}
