// Stand-in for UnityEngine's Ray, Ray2D and Plane (real geometry).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        [SerializeField] Vector3 m_Origin;
        [SerializeField] Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }

    [Serializable]
    public struct Ray2D
    {
        [SerializeField] Vector2 m_Origin;
        [SerializeField] Vector2 m_Direction;

        /// <summary>
        /// This stub's Ray2D has no origin or direction properties and no GetPoint, unlike Unity's,
        /// so it can only be built and printed.
        /// </summary>
        public Ray2D(Vector2 origin, Vector2 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }

    [Serializable]
    public struct Plane
    {
        [SerializeField] Vector3 m_Normal;
        /// <summary>
        /// This stub's Plane has no distance property, unlike Unity's, so the stored offset can be
        /// read only through ToString.
        /// </summary>
        [SerializeField] float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
        public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }

        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(m_Normal, point) + m_Distance;

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, m_Normal);
            float toPlane = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(along, 0f)) { enter = 0f; return false; }
            enter = toPlane / along;
            return enter > 0f;
        }

        public override string ToString() => $"(normal:{m_Normal}, distance:{m_Distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)})";
    }
}
