// Stand-in for UnityEngine.Splines.SplineUtility: evaluation of a spline at t normalised over its length, lengths and nearest point.
using System;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public static class SplineUtility
    {
        public const int PickResolutionDefault = 4;

        public static int CurveCount<T>(this T spline) where T : ISpline
            => spline.Count < 2 ? 0 : (spline.Closed ? spline.Count : spline.Count - 1);

        // Spline t (0..1 over the length) to a curve index and a t on that curve.
        public static int SplineToCurveT<T>(this T spline, float splineT, out float curveT) where T : ISpline
        {
            int curves = spline.CurveCount();
            if (curves == 0) { curveT = 0f; return 0; }
            float target = Mathf.Clamp01(splineT) * spline.GetLength();
            float start = 0f;
            for (int i = 0; i < curves; i++)
            {
                float len = spline.GetCurveLength(i);
                if (target <= start + len)
                {
                    curveT = spline.GetCurveInterpolation(i, target - start);
                    return i;
                }
                start += len;
            }
            curveT = 1f;
            return curves - 1;
        }

        static Vector3 Up(quaternion q) => (Quaternion)q * Vector3.up;

        internal static Vector3 LocalPosition<T>(T spline, float t) where T : ISpline
        {
            if (spline.Count < 1) return Vector3.positiveInfinity;
            if (spline.Count == 1) return spline[0].Position;
            int i = spline.SplineToCurveT(t, out float ct);
            return spline.GetCurve(i).Position(ct);
        }

        internal static Vector3 LocalTangent<T>(T spline, float t) where T : ISpline
        {
            if (spline.Count < 2) return Vector3.positiveInfinity;
            int i = spline.SplineToCurveT(t, out float ct);
            return spline.GetCurve(i).Tangent(ct);
        }

        internal static Vector3 LocalUp<T>(T spline, float t) where T : ISpline
        {
            if (spline.Count < 1) return Vector3.zero;
            if (spline.Count == 1) return Up(spline[0].Rotation);
            int i = spline.SplineToCurveT(t, out float ct);
            Vector3 startUp = Up(spline[i].Rotation);
            if (ct <= 0f) return startUp;
            Vector3 endUp = Up(spline[(i + 1) % spline.Count].Rotation);
            if (ct >= 1f) return endUp;
            return CurveUp(spline.GetCurve(i), ct, startUp, endUp);
        }

        // Rotation-minimising frame carried from the start up vector (double reflection), with the twist
        // needed to meet the end up vector spread evenly along the curve.
        static Vector3 CurveUp(BezierCurve curve, float t, Vector3 startUp, Vector3 endUp)
        {
            Vector3 atEnd = Carry(curve, startUp, 1f), atT = Carry(curve, startUp, t);
            Vector3 endTan = SafeTangent(curve, 1f), tanAtT = SafeTangent(curve, t);
            float twist = Vector3.SignedAngle(Vector3.ProjectOnPlane(atEnd, endTan), Vector3.ProjectOnPlane(endUp, endTan), endTan);
            return (Quaternion.AngleAxis(twist * t, tanAtT) * Vector3.ProjectOnPlane(atT, tanAtT)).normalized;
        }

        static Vector3 Carry(BezierCurve curve, Vector3 up, float tEnd)
        {
            const int steps = 32;
            Vector3 prevPos = curve.Position(0f), prevTan = SafeTangent(curve, 0f);
            for (int s = 1; s <= steps; s++)
            {
                float ts = tEnd * s / steps;
                Vector3 pos = curve.Position(ts), tan = SafeTangent(curve, ts);
                Vector3 v1 = pos - prevPos;
                float c1 = Vector3.Dot(v1, v1);
                if (c1 > 1e-12f)
                {
                    Vector3 rL = up - v1 * (2f / c1 * Vector3.Dot(v1, up));
                    Vector3 tL = prevTan - v1 * (2f / c1 * Vector3.Dot(v1, prevTan));
                    Vector3 v2 = tan - tL;
                    float c2 = Vector3.Dot(v2, v2);
                    up = c2 > 1e-12f ? rL - v2 * (2f / c2 * Vector3.Dot(v2, rL)) : rL;
                }
                prevPos = pos; prevTan = tan;
            }
            return up;
        }

        static Vector3 SafeTangent(BezierCurve curve, float t)
        {
            Vector3 tan = curve.Tangent(t);
            if (tan.sqrMagnitude < 1e-12f) tan = curve.Tangent(Mathf.Clamp(t + (t < 0.5f ? 1e-3f : -1e-3f), 0f, 1f));
            return tan.normalized;
        }

        public static float3 EvaluatePosition<T>(this T spline, float t) where T : ISpline => LocalPosition(spline, t);
        public static float3 EvaluateTangent<T>(this T spline, float t) where T : ISpline => LocalTangent(spline, t);
        public static float3 EvaluateUpVector<T>(this T spline, float t) where T : ISpline => LocalUp(spline, t);
        public static bool Evaluate<T>(this T spline, float t, out float3 position, out float3 tangent, out float3 upVector) where T : ISpline
        {
            if (spline.Count < 1)
            {
                position = default; tangent = default; upVector = default;
                return false;
            }
            position = LocalPosition(spline, t);
            tangent = spline.Count < 2 ? new float3(0f, 0f, 0f) : (float3)LocalTangent(spline, t);
            upVector = LocalUp(spline, t);
            return true;
        }

        public static float CalculateLength<T>(this T spline, Matrix4x4 transform) where T : ISpline
        {
            float sum = 0f;
            for (int i = 0; i < spline.CurveCount(); i++)
            {
                var curve = spline.GetCurve(i);
                Vector3 prev = transform.MultiplyPoint3x4(curve.Position(0f));
                for (int s = 1; s <= Spline.LutSegments; s++)
                {
                    Vector3 p = transform.MultiplyPoint3x4(curve.Position(s / (float)Spline.LutSegments));
                    sum += (p - prev).magnitude;
                    prev = p;
                }
            }
            return sum;
        }

        // Coarse samples along the length, then a narrowing search around the best one.
        public static float GetNearestPoint<T>(T spline, float3 point, out float3 nearest, out float t, int resolution = PickResolutionDefault, int iterations = 2) where T : ISpline
        {
            Vector3 p = point;
            if (spline.Count < 1) { nearest = new float3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); t = 0f; return float.PositiveInfinity; }
            int samples = Math.Max(2, spline.CurveCount() * 16 * Math.Max(1, resolution));
            float bestT = 0f, bestD = float.PositiveInfinity;
            for (int i = 0; i <= samples; i++)
            {
                float st = i / (float)samples;
                float d = (LocalPosition(spline, st) - p).sqrMagnitude;
                if (d < bestD) { bestD = d; bestT = st; }
            }
            float step = 1f / samples;
            // The iterations argument only adds to a fixed 24 narrowing rounds in this stub, so
            // the default of 2 runs 26 rounds, each testing 9 points around the best t and then
            // cutting the step to a quarter; in the Splines package iterations alone sets how many
            // refinement passes run.
            for (int it = 0; it < 24 + iterations; it++)
            {
                float lo = Mathf.Clamp01(bestT - step), hi = Mathf.Clamp01(bestT + step);
                for (int k = 0; k <= 8; k++)
                {
                    float st = Mathf.Lerp(lo, hi, k / 8f);
                    float d = (LocalPosition(spline, st) - p).sqrMagnitude;
                    if (d < bestD) { bestD = d; bestT = st; }
                }
                step *= 0.25f;
            }
            t = bestT;
            nearest = LocalPosition(spline, bestT);
            return Mathf.Sqrt(bestD);
        }
    }
}
