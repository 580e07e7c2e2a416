using UnityEngine;
#pragma warning disable 0618

namespace KinematicCharacterController
{
    /// <summary>
    /// Stores additonal data in case the character was hitting a rigidbody its rigidbody projections
    /// </summary>
    public struct RigidbodyProjectionHit
    {
        /// <summary>
        /// Not marked Serializable, so Unity does not save it with a scene or prefab.
        /// </summary>
        public Rigidbody Rigidbody;
        public Vector3 HitPoint;
        public Vector3 EffectiveHitNormal;
        public Vector3 HitVelocity;
        public bool StableOnHit;
    }
}
