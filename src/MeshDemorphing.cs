/*
 * Bends a mesh along a Catmull-Rom curve through a set of transforms. Start copies the mesh's
 * vertices once and samples the curve into parallel position and direction arrays.
 * DemorphToSpline, also offered as an inspector button, then moves every vertex to its nearest
 * sample, rotated to follow that sample's direction. Because it always works from the stored copy,
 * repeated calls replace the bend rather than compound it. The curve samples reflect the
 * transforms' positions at Start.
 */
using UnityEngine;
using NaughtyAttributes;

public class MeshDemorphing : MonoBehaviour
{
    public MeshFilter meshFilter;    // Reference to the MeshFilter component of the mesh
    public Transform[] splinePoints; // Array of points defining the spline curve
    public int splineResolution = 100; // Number of iterations along the spline

    private Vector3[] originalVertices;
    private Vector3[] splineVertices;
    private Vector3[] directions;

    private void Start()
    {
        // Check if the MeshFilter and spline points are assigned
        if (meshFilter == null || splinePoints.Length < 2)
        {
            Debug.LogError("MeshFilter or spline points not set up correctly.");
            return;
        }

        // Store a reference to the original mesh vertices
        originalVertices = meshFilter.mesh.vertices;

        // Generate spline vertices and directions
        GenerateSplineData();
    }

    private void GenerateSplineData()
    {
        splineVertices = new Vector3[splineResolution];
        directions = new Vector3[splineResolution];

        for (int i = 0; i < splineResolution; i++)
        {
            // i runs from 0 to splineResolution-1, so t covers 0 to 1 inclusive; with 100 samples,
            // i = 99 gives t = 1.
            float t = (float)i / (splineResolution - 1); // Normalize the spline iteration
            splineVertices[i] = GetPointOnSpline(t);
            directions[i] = GetTangentOnSpline(t).normalized;
        }
    }

    private Vector3 GetPointOnSpline(float t)
    {
        // Ensure that t is clamped between 0 and 1
        t = Mathf.Clamp01(t) * (splinePoints.Length - 1);

        // t is scaled to a segment index. With 5 points, t = 0.6 becomes 2.4, giving segment i = 2
        // at local 0.4.
        int p0, p1, p2, p3;
        int i = Mathf.FloorToInt(t);
        t = t - i;

        // Clamping repeats an end point as its own neighbour on the first and last segment. At t =
        // 1 with 5 points, i = 4 and local t = 0, so the result is exactly the last point.
        p0 = Mathf.Clamp(i - 1, 0, splinePoints.Length - 1);
        p1 = Mathf.Clamp(i, 0, splinePoints.Length - 1);
        p2 = Mathf.Clamp(i + 1, 0, splinePoints.Length - 1);
        p3 = Mathf.Clamp(i + 2, 0, splinePoints.Length - 1);

        return CatmullRom(splinePoints[p0].position, splinePoints[p1].position, splinePoints[p2].position, splinePoints[p3].position, t);
    }

    private Vector3 GetTangentOnSpline(float t)
    {
        // A central difference over ±0.01. Near the ends, the clamp in GetPointOnSpline makes it
        // one-sided; at t = 0 it is point(0.01) minus point(0).
        return GetPointOnSpline(t + 0.01f) - GetPointOnSpline(t - 0.01f);
    }

    private Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        // Uniform Catmull-Rom: t = 0 gives p1 and t = 1 gives p2, so neighbouring segments meet at
        // the control points.
        return 0.5f * ((2 * p1) +
                       (-p0 + p2) * t +
                       (2 * p0 - 5 * p1 + 4 * p2 - p3) * t * t +
                       (-p0 + 3 * p1 - 3 * p2 + p3) * t * t * t);
    }

    [Button("Update mesh")]
    public void DemorphToSpline()
    {
        if (originalVertices == null || splineVertices == null)
        {
            Debug.LogError("Original vertices or spline data not generated.");
            return;
        }

        Mesh mesh = meshFilter.mesh;
        Vector3[] adjustedVertices = new Vector3[originalVertices.Length];

        for (int i = 0; i < originalVertices.Length; i++)
        {
            Vector3 vertex = meshFilter.transform.TransformPoint(originalVertices[i]);

            int nearestIndex = GetNearestSplinePoint(vertex);
            Vector3 nearestPoint = splineVertices[nearestIndex];
            Vector3 direction = directions[nearestIndex];

            // The offset is measured from the first control point's current position, then rotated
            // so its forward axis follows the curve direction at the nearest sample.
            Vector3 localPosition = vertex - splinePoints[0].position;
            Vector3 posedVertex = nearestPoint + (Quaternion.LookRotation(direction) * localPosition);

            adjustedVertices[i] = meshFilter.transform.InverseTransformPoint(posedVertex);
        }

        mesh.vertices = adjustedVertices;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    private int GetNearestSplinePoint(Vector3 vertex)
    {
        int nearestIndex = 0;
        float minDistance = float.MaxValue;

        for (int i = 0; i < splineVertices.Length; i++)
        {
            float dist = Vector3.Distance(vertex, splineVertices[i]);
            // The strict comparison keeps the lowest index on ties; every sample is checked for
            // every vertex.
            if (dist < minDistance)
            {
                minDistance = dist;
                nearestIndex = i;
            }
        }

        return nearestIndex;
    }
}
