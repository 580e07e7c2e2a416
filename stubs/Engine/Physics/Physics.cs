// Stand-in for UnityEngine.Physics: ray, shape casts and overlaps tested against the enabled colliders' world-space bounds, nearest first; no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // ---- shared machinery ----

        static List<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var list = new List<Collider>();
            // Every enabled collider on an active object is a candidate, and each is later tested
            // through its world-space axis-aligned bounds. A rotated box, a sphere or a mesh
            // collider is therefore hit as its bounding box, unlike Unity, which tests the
            // collider's real shape.
            foreach (var c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger))
                    list.Add(c);
            return list;
        }

        // Slab test of a ray (unit direction) against a box; a ray that starts inside does not hit, as in Unity.
        internal static bool RayBox(Vector3 origin, Vector3 dir, Bounds b, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = b.min, max = b.max;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int enterAxis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = dir[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tEnter) { tEnter = t1; enterAxis = i; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            if (enterAxis < 0 || tEnter < 0f || tExit < 0f) return false;
            distance = tEnter;
            normal[enterAxis] = dir[enterAxis] > 0f ? -1f : 1f;
            return true;
        }

        static Bounds Grow(Bounds b, Vector3 halfExtents) => new Bounds(b.center, b.size + halfExtents * 2f);

        // Sweeps a set of origins (the shape's core points) grown by halfExtents along dir; the nearest hit per collider.
        static List<RaycastHit> Sweep(Vector3[] origins, Vector3 halfExtents, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (var c in Candidates(layerMask, q))
            {
                Bounds b = c.bounds;
                // The swept shape becomes an axis-aligned box of halfExtents around each origin. A
                // sphere cast therefore reaches colliders that only the box's corners touch, where
                // Unity's sweep of a true sphere would miss them.
                Bounds grown = Grow(b, halfExtents);
                bool found = false, startsInside = false;
                float best = float.PositiveInfinity;
                Vector3 bestNormal = Vector3.zero, bestOrigin = Vector3.zero;
                foreach (var o in origins)
                {
                    if (grown.Contains(o) && halfExtents != Vector3.zero) { startsInside = true; break; }
                    if (RayBox(o, dir, grown, out float d, out Vector3 n) && d <= maxDistance && d < best)
                    {
                        found = true; best = d; bestNormal = n; bestOrigin = o;
                    }
                }
                if (startsInside || !found) continue;
                Vector3 at = bestOrigin + dir * best;
                Vector3 point = halfExtents == Vector3.zero ? at : b.ClosestPoint(at);
                hits.Add(new RaycastHit { point = point, normal = bestNormal, distance = best, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
            => Sweep(new[] { origin }, Vector3.zero, direction, maxDistance, layerMask, q);

        /// <summary>
        /// A capsule is swept as boxes around five evenly spaced points from point1 to point2. Its
        /// outline and rounded ends therefore differ from Unity's exact capsule sweep.
        /// </summary>
        static Vector3[] CapsulePoints(Vector3 point1, Vector3 point2)
        {
            const int n = 5;
            var pts = new Vector3[n];
            for (int i = 0; i < n; i++) pts[i] = Vector3.Lerp(point1, point2, i / (float)(n - 1));
            return pts;
        }

        static Vector3 RotatedHalfExtents(Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            return new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        static float SqrDistanceToBox(Vector3 p, Bounds b) => (b.ClosestPoint(p) - p).sqrMagnitude;

        static float SqrDistanceSegmentToBox(Vector3 a, Vector3 c, Bounds b)
        {
            // The distance from a point moving along a segment to a convex box is convex in the parameter.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (SqrDistanceToBox(Vector3.Lerp(a, c, m1), b) <= SqrDistanceToBox(Vector3.Lerp(a, c, m2), b)) hi = m2; else lo = m1;
            }
            return SqrDistanceToBox(Vector3.Lerp(a, c, (lo + hi) * 0.5f), b);
        }

        static List<Collider> OverlapWhere(Vector3 center, int layerMask, QueryTriggerInteraction q, Func<Bounds, bool> test)
        {
            var list = Candidates(layerMask, q).Where(c => test(c.bounds)).ToList();
            list.Sort((a, b) => SqrDistanceToBox(center, a.bounds).CompareTo(SqrDistanceToBox(center, b.bounds)));
            return list;
        }

        static bool BoxesOverlap(Bounds a, Bounds b)
            => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        static List<Collider> SphereOverlap(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q)
            => OverlapWhere(position, layerMask, q, b => SqrDistanceToBox(position, b) <= radius * radius);
        static List<Collider> BoxOverlap(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction q)
        {
            // The oriented box is replaced by the axis-aligned box that encloses it. OverlapBox
            // with a rotation therefore also finds colliders in those extra corners, which Unity's
            // oriented test would leave out.
            var box = new Bounds(center, RotatedHalfExtents(halfExtents, orientation) * 2f);
            return OverlapWhere(center, layerMask, q, b => BoxesOverlap(box, b));
        }
        static List<Collider> CapsuleOverlap(Vector3 point0, Vector3 point1, float radius, int layerMask, QueryTriggerInteraction q)
            => OverlapWhere((point0 + point1) * 0.5f, layerMask, q, b => SqrDistanceSegmentToBox(point0, point1, b) <= radius * radius);

        // ---- Raycast ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        // ---- SphereCast ----

        static List<RaycastHit> SphereHits(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
            => Sweep(new[] { origin }, Vector3.one * radius, direction, maxDistance, layerMask, q);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(SphereHits(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        /// <summary>
        /// Colliders the sphere already overlaps at its origin are skipped here, whereas Unity's
        /// SphereCastAll returns them with a distance of zero.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereHits(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        // ---- CapsuleCast ----

        static List<RaycastHit> CapsuleHits(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
            => Sweep(CapsulePoints(point1, point2), Vector3.one * radius, direction, maxDistance, layerMask, q);
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => CapsuleHits(point1, point2, radius, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        // ---- Overlaps ----

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereOverlap(position, radius, layerMask, queryTriggerInteraction).ToArray();
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => BoxOverlap(center, halfExtents, orientation, layerMask, queryTriggerInteraction).ToArray();
        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(CapsuleOverlap(point0, point1, radius, layerMask, queryTriggerInteraction), results);
    }
}
