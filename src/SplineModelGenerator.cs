/*
 * Bends a mesh along a spline by laying the MeshFilter's original mesh end to end repeatCount
 * times and moving every vertex onto the curve. Awake finds the container, moves the object's
 * local rotation into meshRotationEuler and resets it, clones the shared mesh, optionally adds a
 * MeshCollider and then may call UpdateMesh. UpdateMesh maps each rotated vertex's z to a spline
 * parameter, places it at that point and spreads its x and y across the curve's right and up
 * directions. It then rebuilds UVs, triangles, normals and bounds and gives the result to the
 * collider.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Splines;

[RequireComponent(typeof(MeshFilter))]
public class SplineModelGenerator : MonoBehaviour
{
    [InfoBox("if spline container is null, it will check itself and its parent for a spline container")]
    [InfoBox("If the mesh doesn't show up you might need to open it and check the bool 'Read/Write'")]
    [BoxGroup("Spline Container")] public SplineContainer splineContainer;

    [BoxGroup("Scale")] public float widthScale = 1f;
    [BoxGroup("Scale")] public float heightScale = 1f;
    [BoxGroup("Scale")] public float lenghtScale = 1f;

    [BoxGroup("Rotation")] public Vector3 meshRotationEuler;
    [BoxGroup("Rotation")] public bool changeRotationWhenGenerating = true;

    [BoxGroup("Settings")] public bool autoRepeatCount;
    [BoxGroup("Settings"), DisableIf("autoRepeatCount")] public int repeatCount = 1;
    [BoxGroup("Settings"), ShowIf("autoRepeatCount")] public int extraRepeatCount;
    [BoxGroup("Settings")]         public bool haveCollider;
    [BoxGroup("Settings")]         public bool applyVerticalOffset;
    [BoxGroup("Settings"), ShowIf("applyVerticalOffset")] public float verticalOffset;


    /// <summary>
    /// originalMesh is read as the template and is only assigned in Awake, so UpdateMesh needs
    /// Awake to have run; deformedMesh is the per-instance copy that UpdateMesh overwrites.
    /// </summary>
    private Mesh originalMesh;
    private Mesh deformedMesh;

    private MeshCollider col;

    [BoxGroup("Generatation")] public bool generateOnAwake = true;
    private void Awake()
    {
        if (splineContainer == null) splineContainer = GetComponent<SplineContainer>();
        if (splineContainer == null) splineContainer = GetComponentInParent<SplineContainer>();
        if (splineContainer == null) { Debug.LogError("There is no spline container in itself or parent", this); return; }

        if (transform.localRotation.eulerAngles != Vector3.zero)
        {
            // A rotation on the object becomes the mesh rotation only when none was set and the
            // flag allows; the object is then reset so the bent vertices are not rotated again by
            // the transform.
            if (meshRotationEuler == default(Vector3) && changeRotationWhenGenerating) meshRotationEuler = transform.localRotation.eulerAngles;
        }
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        if (haveCollider)
        {
            if (!TryGetComponent(out col))
            {
                col = this.gameObject.AddComponent<MeshCollider>();
            }
        }

        originalMesh = GetComponent<MeshFilter>().sharedMesh;
        // Instantiate copies the mesh so edits leave the shared asset untouched; the original's
        // vertices must be readable, hence the Read/Write note.
        deformedMesh = Instantiate(originalMesh);
        GetComponent<MeshFilter>().mesh = deformedMesh;

        if (generateOnAwake) UpdateMesh();

    }

    /// <summary>
    /// Returns the mesh's extent along z after rotation, e.g. vertices from z = -0.5 to 1.5 give 2;
    /// the rotated z axis is the one laid along the spline.
    /// </summary>
    private float GetMeshLengthAlongLocalZ(Mesh mesh, Quaternion rotation)
    {
        Vector3[] verts = mesh.vertices;
        float zMin = float.MaxValue;
        float zMax = float.MinValue;

        foreach (Vector3 v in verts)
        {
            float z = (rotation * v).z;
            zMin = Mathf.Min(zMin, z);
            zMax = Mathf.Max(zMax, z);
        }

        return zMax - zMin;
    }

    [Button("Update mesh", EButtonEnableMode.Editor)]

    public void UpdateMesh()
    {
        if (splineContainer == null || originalMesh == null)
        {
            Debug.LogError("SplineContainer or original mesh is not assigned.");
            return;
        }
        var spline = splineContainer.Spline;
        float splineLength = spline.GetLength();

        if (autoRepeatCount)
        {
            float meshLength = GetMeshLengthAlongLocalZ(originalMesh, Quaternion.Euler(meshRotationEuler));
            if (meshLength > 0f)
            {
                // Example: a spline of length 10 and a mesh 2 long at lenghtScale 1 give 5 copies;
                // extraRepeatCount -2 makes 3, while -5 would bring the sum to 0 and is ignored,
                // keeping 5.
                repeatCount = Mathf.Max(1, Mathf.RoundToInt(splineLength / (meshLength * lenghtScale)));
                if(repeatCount + extraRepeatCount >= 1)
                {
                    repeatCount += extraRepeatCount;
                }
            }
        }

        // After Awake the local rotation is identity, so with no Euler set the vertices are not
        // rotated.
        Quaternion meshRotation = (meshRotationEuler == default(Vector3)) ? transform.localRotation : Quaternion.Euler(meshRotationEuler);
        Vector3[] vertices = originalMesh.vertices;
        Vector2[] uvs = originalMesh.uv;

        int totalVertexCount = vertices.Length * repeatCount;

        Vector3[] newVertices = new Vector3[totalVertexCount];

        Vector2[] newUVs = new Vector2[totalVertexCount];
        int[] originalTriangles = originalMesh.triangles;
        int[] newTriangles = new int[originalTriangles.Length * repeatCount];

        Vector3 vertOffset = Vector3.zero;

        for (int repeat = 0; repeat < repeatCount; repeat++)
        {
            // Each copy starts at an equal share of the parameter range, e.g. copy 2 of 5 starts
            // at 0.4.
            float repeatOffset = (float)repeat / repeatCount;

            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 vertex = vertices[i];
                // Scales apply after rotation: widthScale to x, heightScale to y, lenghtScale to
                // z, the axis along the spline.
                Vector3 rotatedVertex = Vector3.Scale(meshRotation * vertex, new Vector3(widthScale, heightScale, lenghtScale));

                // z becomes a parameter by dividing by the spline's local length, so z 0.5 in copy
                // 2 of 5 on a length-10 spline lands at 0.45; values outside 0 to 1 are clamped
                // and gather at the ends.
                float tOnSpline = repeatOffset + (rotatedVertex.z / spline.GetLength());
                tOnSpline = Mathf.Clamp01(tOnSpline);

                Vector3 position = spline.EvaluatePosition(tOnSpline);
                Vector3 tangent = ((Vector3)spline.EvaluateTangent(tOnSpline)).normalized;
                Vector3 up = spline.EvaluateUpVector(tOnSpline);
                var right = Vector3.Cross(up, tangent).normalized;

                // The columns right, up and tangent form the curve's local frame; z is cleared
                // below because distance along the curve is already in the evaluated position,
                // leaving x and y to be placed across it.
                Matrix4x4 rotationMatrix = new Matrix4x4();
                rotationMatrix.SetColumn(0, right);
                rotationMatrix.SetColumn(1, up);
                rotationMatrix.SetColumn(2, tangent);
                rotationMatrix.SetColumn(3, new Vector4(0, 0, 0, 1));


                rotatedVertex.z = 0;



                // The vertical offset is taken from the up vector of the first processed vertex
                // and reused unchanged for every later vertex.
                if(repeat == 0)
                {
                    if(applyVerticalOffset)
                    {
                        vertOffset = up * verticalOffset;
                    }
                }
                Vector3 worldVertex = position + rotationMatrix.MultiplyVector(rotatedVertex) + vertOffset;

                newVertices[repeat * vertices.Length + i] = worldVertex;
                // Adding the copy index to v tiles the texture once per copy along the length.
                newUVs[repeat * vertices.Length + i] = new Vector2(uvs[i].x, uvs[i].y + repeat);
            }


            for (int j = 0; j < originalTriangles.Length; j++)
            {
                // Each copy's triangle indices are shifted by the vertices of the copies before
                // it, so they point at that copy's own vertices.
                newTriangles[repeat * originalTriangles.Length + j] = originalTriangles[j] + repeat * vertices.Length;
            }

        }

        deformedMesh.Clear();
        // 16-bit indices reach at most 65535 vertices, so larger results switch to 32-bit indices
        // before the vertices are assigned.
        if (newVertices.Length > 65535)
        {
            deformedMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        }
        deformedMesh.vertices = newVertices;
        deformedMesh.uv = newUVs;
        deformedMesh.triangles = newTriangles;

        deformedMesh.RecalculateNormals();
        deformedMesh.RecalculateBounds();

        if (haveCollider)
        {
            if (col == null)
            {
                if (!TryGetComponent(out col))
                {
                    col = this.gameObject.AddComponent<MeshCollider>();
                }
            }
        }

        // A collider found or added earlier still receives the new mesh even if haveCollider has
        // since been turned off.
        if (col != null)
        {
            col.sharedMesh = deformedMesh;
        }
    }
}
