// Stand-in for UnityEngine's colliders and CharacterController: shapes kept as set, world-space bounds computed from the Transform, no simulation.
using System;

namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody => gameObject == null ? null : GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Bounds are computed here even when the collider or its GameObject is disabled, while
        /// Unity gives an empty box then.
        /// </summary>
        public Bounds bounds => BoundsAt(transform.position, transform.rotation);

        // Local shape as an axis-aligned box in the collider's own space, before scale.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

        internal virtual Bounds BoundsAt(Vector3 position, Quaternion rotation)
        {
            LocalBox(out var c, out var s);
            return BoxBounds(position, rotation, transform.lossyScale, c, s);
        }

        internal static Bounds BoxBounds(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 center, Vector3 size)
        {
            Vector3 half = size * 0.5f;
            Vector3 min = Vector3.positiveInfinity, max = Vector3.negativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + ((i & 1) == 0 ? -half.x : half.x), center.y + ((i & 2) == 0 ? -half.y : half.y), center.z + ((i & 4) == 0 ? -half.z : half.z));
                var p = position + rotation * Vector3.Scale(scale, corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        /// <summary>
        /// A capsule or a collider with no override answers with the nearest point of its
        /// axis-aligned bounds, which can lie off the real shape; Unity measures against the actual
        /// shape.
        /// </summary>
        public virtual Vector3 ClosestPoint(Vector3 position) => ClosestPointOnBounds(position);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position) - center;
            Vector3 h = size * 0.5f;
            local = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return transform.TransformPoint(local + center);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds BoundsAt(Vector3 position, Quaternion rotation)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(position + rotation * Vector3.Scale(s, center), Vector3.one * (2f * r));
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Bounds b = bounds;
            float r = b.extents.x;
            Vector3 d = position - b.center;
            return d.magnitude <= r ? position : b.center + d.normalized * r;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds BoundsAt(Vector3 position, Quaternion rotation)
            => CapsuleBounds(position, rotation, transform.lossyScale, center, radius, height, direction);

        internal static Bounds CapsuleBounds(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 center, float radius, float height, int direction)
        {
            Vector3 abs = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            float axisScale = abs[direction];
            float r = radius * Mathf.Max(abs[(direction + 1) % 3], abs[(direction + 2) % 3]);
            float half = Mathf.Max(height * axisScale * 0.5f - r, 0f);
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            Vector3 c = position + rotation * Vector3.Scale(scale, center);
            Vector3 a = rotation * axis * half;
            Vector3 min = Vector3.Min(c - a, c + a) - Vector3.one * r;
            Vector3 max = Vector3.Max(c - a, c + a) + Vector3.one * r;
            var b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            if (sharedMesh != null) { Bounds b = sharedMesh.bounds; c = b.center; s = b.size; }
            else { c = Vector3.zero; s = Vector3.one; }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float skinWidth { get; set; } = 0.08f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override Bounds BoundsAt(Vector3 position, Quaternion rotation)
            => CapsuleCollider.CapsuleBounds(position, rotation, transform.lossyScale, center, radius, height, 1);

        /// <summary>
        /// The whole motion is applied with no sliding or stopping at other colliders, while
        /// Unity's CharacterController stops or slides at obstacles and can also report Sides and
        /// Above.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            Bounds b = bounds;
            var foot = new Vector3(b.center.x, b.min.y + 0.01f, b.center.z);
            isGrounded = motion.y <= 0f && Physics.Raycast(foot, Vector3.down, skinWidth + 0.03f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }
    }
}
