using UnityEngine;
using UnityEngine.Splines;
using NaughtyAttributes;
using Unity.Mathematics;

/// <summary>
/// Lays iterateSegementCount copies of the mesh end to end along the spline. Mesh Z runs along the
/// spline, X across it (scaled by widthScale) and Y up.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
public class MeshToSpline : MonoBehaviour
{
    public SplineContainer splineContainer;
    public float widthScale = 1;
    public int iterateSegementCount = 1;
    public float colliderHeightScale = 0.985f;

    private Mesh originalMesh;
    private Mesh deformedMesh;
    private MeshCollider meshTrigger;
    private MeshCollider meshCollider;
    private Spline spline;

    /// <summary>
    /// The clone keeps originalMesh unchanged, so every UpdateMesh starts from the source shape.
    /// </summary>
    void Awake()
    {
        // Get the original mesh from the MeshFilter component
        originalMesh = GetComponent<MeshFilter>().mesh;
        // Clone the original mesh to create a deformable mesh
        deformedMesh = Instantiate(originalMesh);
        // Get the original collider
        meshTrigger = GetComponent<MeshCollider>();
        // Assign the deformed mesh to the MeshFilter
        GetComponent<MeshFilter>().mesh = deformedMesh;
    }

    void Start()
    {
        UpdateMesh();
    }

    [Button("Update mesh")]
    public void UpdateMesh()
    {
        // Spline.Count is the number of knots, and at least 2 are needed.
        if (splineContainer == null || originalMesh == null || splineContainer.Spline.Count < 2)
        {
            Debug.LogError("SplineContainer or original mesh is not assigned. Or the spline is not suitable for the mesh!");
            return;
        }

        // Access the original mesh's vertices, UVs, and triangles
        Vector3[] originalVertices = originalMesh.vertices;
        Vector2[] originalUVs = originalMesh.uv;
        // For example, 200 vertices with 3 copies gives 600. Past 65,535 in total, the mesh needs
        // a 32-bit index format.
        int newVertexLenth = originalVertices.Length * iterateSegementCount;
        Debug.Log("originalVertices.Length of " + name + ": " + originalVertices.Length);
        Vector3[] deformedVertices = new Vector3[newVertexLenth];
        Vector2[] deformedUVs = new Vector2[newVertexLenth];
        int[] originalTriangles = originalMesh.triangles;
        int[] deformedTriangles = new int[originalTriangles.Length * iterateSegementCount];

        // Cache the spline
        spline = splineContainer.Spline;

        float splineLength = spline.GetLength();

        for (int j = 0; j < iterateSegementCount; j++)
        {
            //Describes at which point of the spline the  start of the loop through the vertices begins
            float t_startingPointToIterateAt = j / (float)iterateSegementCount;
            for (int i = 0; i < originalVertices.Length; i++)
            {
                // Transform the vertex to its position along the spline
                Vector3 vertex = originalVertices[i];
                // Normalize 't' to fit within the spline's length because it might exceed 0-1
                float t = t_startingPointToIterateAt + (vertex.z / (splineLength));
                // Ensure 't' is within the range [0, 1]
                t = Mathf.Clamp01(t);
                // t is copy j's start plus z over the spline length. With length 20 and 4 copies,
                // copy 2 starts at 0.5, and z = 2 gives 0.6. Vertices beyond the end are clamped
                // onto the end point. A vertical tangent gives a zero binormal and flattens the
                // cross-section.
                Vector3 position = (Vector3)SplineUtility.EvaluatePosition(spline, t);

                // Get the tangent and normal at the given t value
                Vector3 tangent = (Vector3)SplineUtility.EvaluateTangent(spline, t);
                // Calculate the binormal using cross product (perpendicular to the tangent and normal)
                Vector3 binormal = Vector3.Cross(Vector3.up, tangent).normalized;
                // Calculate the normal
                Vector3 normal = Vector3.Cross(tangent, binormal).normalized;

                // Apply the binormal to the x component and the normal to the y component for twist-free placement
                Vector3 deformedVertex = position + binormal * vertex.x * widthScale + normal * vertex.y;

                // Assign the deformed vertex to the new mesh's vertices
                deformedVertices[j * originalVertices.Length + i] = deformedVertex;

                // V is offset by j so the texture carries on across copies, which needs a
                // repeating wrap mode.
                deformedUVs[j * originalVertices.Length + i] = new Vector2(originalUVs[i].x, originalUVs[i].y + j);
            }
            for (int i = 0; i < originalTriangles.Length; i++)
            {
                // Indices are offset so that copy j uses its own vertices. With 200 vertices, copy
                // 2 turns index 5 into 405.
                deformedTriangles[j * originalTriangles.Length + i] = originalTriangles[i] + (j * originalVertices.Length);
            }
        }

        // Assign the deformed vertices to the new mesh
        deformedMesh.Clear(); // Clear the mesh before updating
        // Vertices go in before triangles, because Unity checks triangle indices against the
        // current vertex count.
        deformedMesh.vertices = deformedVertices;
        deformedMesh.uv = deformedUVs;
        deformedMesh.triangles = deformedTriangles;
        // The collider copy takes the mesh before the normals below are recalculated.
        // CreateNewCollider recalculates its own.
        CreateNewCollider(deformedMesh);
        // The MeshCollider on this object gets the full-size mesh. The child collider gets a
        // scaled copy.
        meshTrigger.sharedMesh = deformedMesh;

        deformedMesh.RecalculateNormals();
        deformedMesh.RecalculateBounds();
    }

    private Vector3 GetNearestSplinePoint(Vector3 vertex) // no use :;(
    {
        float3 nearest = float3.zero;
        float t;
        SplineUtility.GetNearestPoint(spline, vertex, out nearest, out t);
        return nearest;
    }

    private Vector3 GetNearestTangentFromSpline(Spline spline)
    {
        float t = 0;
        float3 normalized;
        SplineUtility.GetNearestPoint(splineContainer.Spline, transform.InverseTransformPoint(PlayerData.instace.playerTransform.position), out normalized, out t);
        return new Vector3(t, t, t);
    }


    private void CreateNewCollider(Mesh baseMesh)
    {
        Mesh newMesh = Instantiate(baseMesh);
        Vector3[] meshVertices = newMesh.vertices;
        //Lower the collider into the base a little bit so that the camera doesn't clip into it
        for (int i = 0; i < meshVertices.Length; i++)
        {
            // This scales the whole vertex about the local origin, not only its height. (10, 2, 0)
            // at 0.985 becomes (9.85, 1.97, 0).
            meshVertices[i] *= colliderHeightScale;
        }
        newMesh.vertices = meshVertices;
        newMesh.RecalculateNormals();
        newMesh.RecalculateBounds();

        // The child is created once and reused. Only its mesh is replaced on later updates.
        if (meshCollider == null)
        {
            GameObject newObj = new GameObject("CollideableMesh");
            newObj.transform.SetParent(transform);
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localRotation = Quaternion.identity;
            meshCollider = newObj.AddComponent<MeshCollider>();
            // Non-convex, so the collider follows concave shapes exactly.
            meshCollider.convex = false;
        }

        meshCollider.sharedMesh = newMesh;
    }
}
