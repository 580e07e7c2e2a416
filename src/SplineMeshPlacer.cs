/*
 * Places copies of a prefab at evenly spaced parameters along the spline of the SplineContainer on
 * this object, parenting them to it. PlaceMeshes checks its inputs, clears earlier copies, then
 * for each index gets a normalized parameter from CalculateSplineParameter and spawns one copy
 * there with PlaceMeshAtParameter. The placedMeshes array records the copies so ClearPlacedMeshes
 * can remove them, and that method also removes any child whose name begins with the prefab name.
 * Placement runs on Start, from the Inspector button, or each frame when the position or knot
 * count changes. The gizmo preview uses the same parameter calculation, so its markers match the
 * copies.
 */
using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;
using NaughtyAttributes;

[RequireComponent(typeof(SplineContainer))]
public class SplineMeshPlacer : MonoBehaviour
{
    [SerializeField] private SplineContainer splineContainer;
    
    [Header("Mesh Settings")]
    [SerializeField] private GameObject meshPrefab;
    [SerializeField] private int meshCount = 10;
    [SerializeField] private bool alignToSpline = true;
    [SerializeField] private Vector3 meshOffset = Vector3.zero;
    [SerializeField] private Vector3 meshRotationOffset = Vector3.zero;
    [SerializeField] private Vector3 meshScale = Vector3.one;
    
    [Header("Placement Settings")]
    [SerializeField] private bool includeStartPoint = true;
    [SerializeField] private bool includeEndPoint = true;
    [SerializeField] private bool spawnOnStart = false;
    [SerializeField] private bool updateInRealTime = false;
    
    [Header("Debug")]
    [SerializeField] private bool showGizmos = true;
    
    /// <summary>
    /// Indexed by placement order; null before anything is placed and after a clear.
    /// </summary>
    private GameObject[] placedMeshes;
    /// <summary>
    /// These two snapshots are all HasSplineChanged compares, so moving a knot without changing the
    /// knot count, or rotating the object, does not trigger a rebuild.
    /// </summary>
    private Vector3 lastSplinePosition;
    private int lastSplineKnotCount;
    
    private void Start()
    {
        if (spawnOnStart)
            PlaceMeshes();
    }
    
    private void Update()
    {
        if (updateInRealTime && HasSplineChanged())
        {
            PlaceMeshes();
        }
    }
    
    private bool HasSplineChanged()
    {
        if (splineContainer == null || splineContainer.Spline == null)
            return false;
            
        // Both snapshots start at zero, so the first check on a non-empty spline reports a change;
        // after a change they are updated so the next frame reports none.
        bool changed = transform.position != lastSplinePosition || 
                      splineContainer.Spline.Count != lastSplineKnotCount;
        
        if (changed)
        {
            lastSplinePosition = transform.position;
            lastSplineKnotCount = splineContainer.Spline.Count;
        }
        
        return changed;
    }
    
    [Button]
    public void PlaceMeshes()
    {
        if (meshPrefab == null)
        {
            Debug.LogWarning("Mesh prefab is not assigned!");
            return;
        }
        
        if (splineContainer == null || splineContainer.Spline == null)
        {
            Debug.LogWarning("SplineContainer or Spline is null!");
            return;
        }
        
        if (meshCount <= 0)
        {
            Debug.LogWarning("Mesh count must be greater than 0!");
            return;
        }
        
        // Old copies are removed before the array is replaced, otherwise their references would be
        // lost and they could only be found by name.
        ClearPlacedMeshes();
        placedMeshes = new GameObject[meshCount];
        
        // GetLength measures the spline in its local space, so the logged length ignores this
        // object's scale.
        float splineLength = splineContainer.Spline.GetLength();
        
        for (int i = 0; i < meshCount; i++)
        {
            float t = CalculateSplineParameter(i, meshCount);
            PlaceMeshAtParameter(i, t);
        }
        
        Debug.Log($"Placed {meshCount} meshes along spline (Length: {splineLength:F2})");
    }
    
    private float CalculateSplineParameter(int index, int totalCount)
    {
        // A single copy goes to the middle whatever the endpoint flags say.
        if (totalCount == 1)
            return 0.5f; // Center of spline
            
        float t;
        
        // Example with 5 copies: both ends give 0, 0.25, 0.5, 0.75, 1; start only gives 0, 0.2,
        // 0.4, 0.6, 0.8; end only gives 0.2 up to 1; neither gives 1/6 up to 5/6.
        if (includeStartPoint && includeEndPoint)
        {
            // Place from 0 to 1
            t = index / (float)(totalCount - 1);
        }
        else if (includeStartPoint)
        {
            // Place from 0 to just before the end
            t = index / (float)totalCount;
        }
        else if (includeEndPoint)
        {
            // Place from just after the start to 1
            t = (index + 1) / (float)totalCount;
        }
        else
        {
            // Place evenly between start and end, avoiding exact endpoints
            t = (index + 1) / (float)(totalCount + 1);
        }
        
        return Mathf.Clamp01(t);
    }
    
    private void PlaceMeshAtParameter(int index, float t)
    {
        // Evaluate returns values in the spline's local space, and they are converted with this
        // object's transform, which matches the container required on the same object.
        splineContainer.Spline.Evaluate(t, out float3 position, out float3 tangent, out float3 upVector);
        
        Vector3 worldPosition = transform.TransformPoint(position);
        Vector3 worldTangent = transform.TransformDirection(tangent);
        Vector3 worldUp = transform.TransformDirection(upVector);
        
        GameObject meshInstance = Instantiate(meshPrefab, worldPosition, Quaternion.identity);
        meshInstance.name = $"{meshPrefab.name}_{index:D3}";
        meshInstance.transform.SetParent(transform);
        // The offset is added in world space after parenting, so it does not turn with the spline
        // or the object.
        meshInstance.transform.position += meshOffset;
        
        // A zero tangent gives LookRotation no direction, so such a copy keeps identity rotation;
        // the rotation offset below is then applied on top of whichever rotation it has.
        if (alignToSpline && worldTangent != Vector3.zero)
        {
            // Calculate rotation to align with spline direction
            Quaternion splineRotation = Quaternion.LookRotation(worldTangent, worldUp);
            meshInstance.transform.rotation = splineRotation;
        }
        
        meshInstance.transform.rotation *= Quaternion.Euler(meshRotationOffset);
        // localScale is set after parenting, so the copy's size is relative to this object's
        // scale.
        meshInstance.transform.localScale = meshScale;
        
        placedMeshes[index] = meshInstance;
    }
    
    [ContextMenu("Clear Meshes")]
    public void ClearPlacedMeshes()
    {
        if (placedMeshes != null)
        {
            for (int i = 0; i < placedMeshes.Length; i++)
            {
                if (placedMeshes[i] != null)
                {
                    // Destroy is deferred and meant for play mode, so calls from the button or
                    // context menu in edit mode use DestroyImmediate.
                    if (Application.isPlaying)
                        Destroy(placedMeshes[i]);
                    else
                        DestroyImmediate(placedMeshes[i]);
                }
            }
        }
        
        // Children are also matched by name prefix, which removes copies whose references were
        // lost; any other child whose name starts with the prefab name is destroyed as well.
        if (meshPrefab != null)
        {
            Transform[] children = GetComponentsInChildren<Transform>();
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i] != null && children[i] != transform && children[i].name.StartsWith(meshPrefab.name))
                {
                    if (Application.isPlaying)
                        Destroy(children[i].gameObject);
                    else
                        DestroyImmediate(children[i].gameObject);
                }
            }
        }
        
        placedMeshes = null;
    }
    
    private void OnDrawGizmos()
    {
        if (!showGizmos || splineContainer == null || splineContainer.Spline == null)
            return;
            
        Gizmos.color = Color.yellow;
        
        float step = 0.01f;
        Vector3 previousPoint = Vector3.zero;
        
        // The curve is drawn as straight segments at parameter steps of 0.01, and no line is drawn
        // at t = 0 because there is no previous point yet.
        for (float t = 0; t <= 1; t += step)
        {
            splineContainer.Spline.Evaluate(t, out float3 position, out float3 tangent, out float3 upVector);
            Vector3 worldPosition = transform.TransformPoint(position);
            
            if (t > 0)
                Gizmos.DrawLine(previousPoint, worldPosition);
                
            previousPoint = worldPosition;
        }
        
        if (meshCount > 0)
        {
            Gizmos.color = Color.red;
            for (int i = 0; i < meshCount; i++)
            {
                float t = CalculateSplineParameter(i, meshCount);
                splineContainer.Spline.Evaluate(t, out float3 position, out float3 tangent, out float3 upVector);
                
                Vector3 worldPosition = transform.TransformPoint(position);
                Gizmos.DrawWireSphere(worldPosition, 0.1f);
                
                if (alignToSpline)
                {
                    Vector3 worldTangent = transform.TransformDirection(tangent);
                    Gizmos.color = Color.blue;
                    Gizmos.DrawRay(worldPosition, worldTangent * 0.5f);
                    Gizmos.color = Color.red;
                }
            }
        }
    }
    
    private void OnValidate()
    {
        // Keeps meshCount at least 1 in the Inspector and fills an empty container field from this
        // object, which RequireComponent guarantees has one.
        meshCount = Mathf.Max(1, meshCount);
        
        if (splineContainer == null)
            splineContainer = GetComponent<SplineContainer>();
    }
}
