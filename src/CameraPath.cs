using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// Data structure for saving camera position, rotation, and settings
/// </summary>
[System.Serializable]
public class CameraPointData
{
    public Vector3 position;
    public Quaternion rotation;
    public float fieldOfView;
    
    /// <summary>
    /// Constructor to create a camera point data instance with specified values
    /// </summary>
    public CameraPointData(Vector3 pos, Quaternion rot, float fov)
    {
        position = pos;
        rotation = rot;
        fieldOfView = fov;
    }
}

/// <summary>
/// ScriptableObject that stores a series of camera positions and provides methods to manage them.
/// </summary>
[CreateAssetMenu(fileName = "CameraPath", menuName = "Camera/Camera Path", order = 1)]
public class CameraPathSO : ScriptableObject
{
    /// <summary>
    /// Private, so outside code goes through GetPoints and SetPoints, which copy the list.
    /// </summary>
    [SerializeField, ReorderableList] private List<CameraPointData> cameraPoints = new List<CameraPointData>();
    
    /// <summary>
    /// Gets the number of camera points in the path.
    /// </summary>
    public int PointCount => cameraPoints.Count;
    
    /// <summary>
    /// Hidden because AddCurrentCameraPoint overwrites it on every call.
    /// </summary>
    [HideInInspector] 
    public Camera targetCamera;
    
    [Header("Path Settings")]
    [SerializeField] public Color pathColor = Color.cyan;
    [SerializeField] public Color pointColor = new Color(1f, 0.5f, 0f, 0.8f);
    [SerializeField] public bool loopPath = true;
    
    /// <summary>
    /// Adds the player camera's current position, rotation and field of view to the path
    /// </summary>
    [Button("Add Player Pos", EButtonEnableMode.Playmode)]
    public void AddCurrentCameraPoint()
    {
        // Usable only in play mode, and needs PlayerData.instace with a camera on
        // playerCameraTransform.
        targetCamera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        
        CameraPointData newPoint = new CameraPointData(
            targetCamera.transform.position,
            targetCamera.transform.rotation,
            targetCamera.fieldOfView
        );
        
        cameraPoints.Add(newPoint);
        // The count after adding is the new point's 1-based number.
        Debug.Log($"Added camera point {cameraPoints.Count} to scriptable object");
    }
    
    /// <summary>
    /// Clears all camera points from the list.
    /// </summary>
    [Button("Clear All Points", EButtonEnableMode.Always)]
    public void ClearPoints()
    {
        cameraPoints.Clear();
        Debug.Log("Cleared all camera points from scriptable object");
    }
    
    /// <summary>
    /// Returns a copy of the camera path points.
    /// </summary>
    /// <returns>A new list containing all camera point data.</returns>
    public List<CameraPointData> GetPoints()
    {
        // This is a shallow copy. Reordering the result leaves the asset alone, but the elements
        // are shared, so editing one changes the stored point.
        return new List<CameraPointData>(cameraPoints);
    }
    
    /// <summary>
    /// Sets the camera path points to the specified list.
    /// </summary>
    /// <param name="points">The new list of camera point data to set.</param>
    public void SetPoints(List<CameraPointData> points)
    {
        // Copies the given list, so later changes to it don't reach the path. Passing null throws.
        cameraPoints = new List<CameraPointData>(points);
    }
}
