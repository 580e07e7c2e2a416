// Stand-in for UnityEngine.Splines.SplineContainer: holds splines and evaluates them in world space through its Transform.
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public class SplineContainer : MonoBehaviour
    {
        IReadOnlyList<Spline> splines = new[] { new Spline() };

        public IReadOnlyList<Spline> Splines { get => splines; set => splines = value ?? new Spline[0]; }

        public Spline Spline
        {
            get => splines.Count > 0 ? splines[0] : null;
            set
            {
                var list = new List<Spline>(splines);
                if (list.Count == 0) list.Add(value); else list[0] = value;
                splines = list.ToArray();
            }
        }

        public float3 EvaluatePosition(float t) => EvaluatePosition(Spline, t);
        public float3 EvaluatePosition<T>(T spline, float t) where T : ISpline => transform.TransformPoint(SplineUtility.LocalPosition(spline, t));

        public float3 EvaluateTangent(float t) => EvaluateTangent(Spline, t);
        public float3 EvaluateTangent<T>(T spline, float t) where T : ISpline => transform.TransformVector(SplineUtility.LocalTangent(spline, t));

        public bool Evaluate(float t, out float3 position, out float3 tangent, out float3 upVector) => Evaluate(Spline, t, out position, out tangent, out upVector);
        public bool Evaluate<T>(T spline, float t, out float3 position, out float3 tangent, out float3 upVector) where T : ISpline
        {
            if (!SplineUtility.Evaluate(spline, t, out position, out tangent, out upVector)) return false;
            position = transform.TransformPoint(position);
            tangent = transform.TransformVector(tangent);
            upVector = transform.TransformVector(upVector);
            return true;
        }

        public float CalculateLength() => CalculateLength(0);
        public float CalculateLength(int splineIndex) => splines[splineIndex].CalculateLength(transform.localToWorldMatrix);
    }
}
