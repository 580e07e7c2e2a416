// Stand-in for UnityEngine.Collision and ContactPoint: the report the host or a test hands to OnCollision* callbacks.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ContactPoint
    {
        // Stand-in only: lets the host or a test build a contact.
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation = 0f, Vector3 impulse = default)
        {
            this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider; this.separation = separation; this.impulse = impulse;
        }
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Vector3 impulse { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public float separation { get; }
    }

    public class Collision
    {
        readonly ContactPoint[] contactList;

        // Stand-in only: the collider that was hit, the relative velocity and the contacts.
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            contactList = contacts ?? new ContactPoint[0];
            Vector3 sum = Vector3.zero;
            foreach (var c in contactList) sum += c.impulse;
            impulse = sum;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse { get; }
        public int contactCount => contactList.Length;
        public ContactPoint GetContact(int index) => contactList[index];
    }
}
