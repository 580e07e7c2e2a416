// Stand-in for UnityEngine.Splines' Spline, BezierKnot and BezierCurve: knots kept as set, cubic Bezier curves between them, cached lengths.
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    [Serializable]
    public struct BezierKnot
    {
        public float3 Position;
        public float3 TangentIn;
        public float3 TangentOut;
        public quaternion Rotation;

        public BezierKnot(float3 position) : this(position, new float3(0f, 0f, 0f), new float3(0f, 0f, 0f), quaternion.identity) { }
        public BezierKnot(float3 position, float3 tangentIn, float3 tangentOut, quaternion rotation)
        {
            Position = position; TangentIn = tangentIn; TangentOut = tangentOut; Rotation = rotation;
        }
    }

    // The four control points of one segment, in the spline's space.
    public struct BezierCurve
    {
        public float3 P0, P1, P2, P3;
        public BezierCurve(float3 p0, float3 p1, float3 p2, float3 p3) { P0 = p0; P1 = p1; P2 = p2; P3 = p3; }

        internal Vector3 Position(float t)
        {
            Vector3 a = P0, b = P1, c = P2, d = P3;
            float u = 1f - t;
            return a * (u * u * u) + b * (3f * u * u * t) + c * (3f * u * t * t) + d * (t * t * t);
        }

        internal Vector3 Tangent(float t)
        {
            Vector3 a = P0, b = P1, c = P2, d = P3;
            float u = 1f - t;
            return (b - a) * (3f * u * u) + (c - b) * (6f * u * t) + (d - c) * (3f * t * t);
        }
    }

    public interface ISpline : IReadOnlyList<BezierKnot>
    {
        bool Closed { get; }
        float GetLength();
        BezierCurve GetCurve(int index);
        float GetCurveLength(int index);
        float GetCurveInterpolation(int curveIndex, float curveDistance);
    }

    [Serializable]
    public class Spline : ISpline, IList<BezierKnot>
    {
        internal const int LutSegments = 64;

        List<BezierKnot> knots = new List<BezierKnot>(); // not readonly, so Instantiate copies it
        bool closed;
        float[][] lut; // per curve: cumulative length at LutSegments + 1 evenly spaced curve t values
        float length = -1f;

        public Spline() { }
        public Spline(IEnumerable<BezierKnot> knots, bool closed = false) { this.knots.AddRange(knots); this.closed = closed; }

        /// <summary>
        /// Only drops the cached lengths and raises no change event, unlike Unity's Spline, which
        /// reports edits through its static Changed event.
        /// </summary>
        void Changed() { lut = null; length = -1f; }

        public bool Closed { get => closed; set { closed = value; Changed(); } }
        public int Count => knots.Count;
        public bool IsReadOnly => false;
        public BezierKnot this[int index] { get => knots[index]; set { knots[index] = value; Changed(); } }

        public void Add(BezierKnot item) { knots.Add(item); Changed(); }
        public void Insert(int index, BezierKnot knot) { knots.Insert(index, knot); Changed(); }
        public void RemoveAt(int index) { knots.RemoveAt(index); Changed(); }
        public bool Remove(BezierKnot item) { bool r = knots.Remove(item); Changed(); return r; }
        public void Clear() { knots.Clear(); Changed(); }
        public bool Contains(BezierKnot item) => knots.Contains(item);
        public int IndexOf(BezierKnot item) => knots.IndexOf(item);
        public void CopyTo(BezierKnot[] array, int arrayIndex) => knots.CopyTo(array, arrayIndex);
        public BezierKnot[] ToArray() => knots.ToArray();
        public IEnumerator<BezierKnot> GetEnumerator() => knots.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => knots.GetEnumerator();

        internal int CurveCount => knots.Count < 2 ? 0 : (closed ? knots.Count : knots.Count - 1);

        public BezierCurve GetCurve(int index)
        {
            BezierKnot a = knots[index], b = knots[(index + 1) % knots.Count];
            Vector3 p0 = a.Position, p3 = b.Position;
            Quaternion ra = a.Rotation, rb = b.Rotation;
            Vector3 p1 = p0 + ra * (Vector3)a.TangentOut;
            Vector3 p2 = p3 + rb * (Vector3)b.TangentIn;
            return new BezierCurve(p0, p1, p2, p3);
        }

        void BuildLut()
        {
            if (lut != null) return;
            lut = new float[CurveCount][];
            for (int i = 0; i < lut.Length; i++)
            {
                var curve = GetCurve(i);
                var table = new float[LutSegments + 1];
                Vector3 prev = curve.Position(0f);
                for (int s = 1; s <= LutSegments; s++)
                {
                    Vector3 p = curve.Position(s / (float)LutSegments);
                    table[s] = table[s - 1] + (p - prev).magnitude;
                    prev = p;
                }
                lut[i] = table;
            }
        }

        public float GetCurveLength(int index)
        {
            BuildLut();
            return lut[index][LutSegments];
        }

        public float GetLength()
        {
            if (length < 0f)
            {
                float sum = 0f;
                for (int i = 0; i < CurveCount; i++) sum += GetCurveLength(i);
                length = sum;
            }
            return length;
        }

        // Curve t at a distance along one curve, from the length table.
        public float GetCurveInterpolation(int curveIndex, float curveDistance)
        {
            BuildLut();
            float[] table = lut[curveIndex];
            if (curveDistance <= 0f) return 0f;
            if (curveDistance >= table[LutSegments]) return 1f;
            for (int s = 1; s <= LutSegments; s++)
            {
                if (curveDistance <= table[s])
                {
                    float span = table[s] - table[s - 1];
                    float f = span > 0f ? (curveDistance - table[s - 1]) / span : 0f;
                    return (s - 1 + f) / LutSegments;
                }
            }
            return 1f;
        }
    }
}
