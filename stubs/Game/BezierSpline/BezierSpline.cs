// Replacement for the game's BezierSpline: cubic Bezier segments through a local-space control-point array, with nearest-point search and a gravity normal.
using UnityEngine;

public class BezierSpline : MonoBehaviour
{
    // 3n + 1 points: each segment is points[3i .. 3i + 3], sharing its end with the next.
    public Vector3[] points = { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) };

    public int CurveCount => (points.Length - 1) / 3;

    // Maps t in [0, 1] over the whole spline to a segment's first point index and the t inside it.
    int Segment(ref float t)
    {
        if (t >= 1f)
        {
            t = 1f;
            return points.Length - 4;
        }
        t = Mathf.Clamp01(t) * CurveCount;
        int i = (int)t;
        t -= i;
        return i * 3;
    }

    public Vector3 GetPoint(float t)
    {
        int i = Segment(ref t);
        float u = 1f - t;
        Vector3 local = u * u * u * points[i] + 3f * u * u * t * points[i + 1] + 3f * u * t * t * points[i + 2] + t * t * t * points[i + 3];
        return transform.TransformPoint(local);
    }

    public Vector3 GetVelocity(float t)
    {
        int i = Segment(ref t);
        float u = 1f - t;
        Vector3 local = 3f * u * u * (points[i + 1] - points[i]) + 6f * u * t * (points[i + 2] - points[i + 1]) + 3f * t * t * (points[i + 3] - points[i + 2]);
        return transform.TransformVector(local);
    }

    public Vector3 GetDirection(float t) => GetVelocity(t).normalized;

    public float FindClosestT(Vector3 worldPos)
    {
        int samples = Mathf.Max(1, CurveCount) * 20;
        float bestT = 0f, bestDistance = float.PositiveInfinity;
        for (int s = 0; s <= samples; s++)
        {
            float t = s / (float)samples;
            float d = (GetPoint(t) - worldPos).sqrMagnitude;
            if (d < bestDistance) { bestDistance = d; bestT = t; }
        }
        // Refine around the best sample with halving steps.
        for (float step = 0.5f / samples; step > 1e-6f; step *= 0.5f)
        {
            foreach (float t in new[] { Mathf.Clamp01(bestT - step), Mathf.Clamp01(bestT + step) })
            {
                float d = (GetPoint(t) - worldPos).sqrMagnitude;
                if (d < bestDistance) { bestDistance = d; bestT = t; }
            }
        }
        return bestT;
    }

    // The unit normal to the spline at t that lies closest to referenceUp.
    public Vector3 GetGravityNormalAtPoint(float t, Vector3 referenceUp)
    {
        Vector3 direction = GetDirection(t);
        Vector3 normal = Vector3.ProjectOnPlane(referenceUp, direction);
        return normal.sqrMagnitude > 1e-10f ? normal.normalized : Vector3.Cross(direction, transform.right).normalized;
    }
}
