/*
 * Spawns copies of clonePrefab at each waypoint, each delayed in proportion to that waypoint's
 * distance from this object, and fires onCloned for each one. Spawned clones are kept in
 * cloneObjects. Waypoints are hidden on Awake, and a translucent box shows the area around
 * CenterPoint when the object is selected.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Awake also runs in the editor, so waypoints are hidden there too.
/// </summary>
[ExecuteInEditMode]
public class ObjectCloning : MonoBehaviour
{
    [Header("Cloning References")]
    
    [SerializeField, Required]
    GameObject mainObject;
    
    [SerializeField, Required] 
    GameObject clonePrefab;

    [SerializeField]
    Transform[] wayPoints;
    
    [Header("Cloning settings")]
    
    [SerializeField]
    float spawnRate = 1;
    
    List<GameObject> cloneObjects = new List<GameObject>();
    
    [Header("Shuffle Are")]
    [SerializeField]
    Vector3 centerPoint;
    [SerializeField]
    Vector3 areaSize = new Vector3(5, 5, 5);
    /// <summary>
    /// centerPoint is an offset from this object; zero means the object's own position. An offset
    /// (0,2,0) at position (5,0,0) gives (5,2,0).
    /// </summary>
    public Vector3 CenterPoint
    {
        get
        {
            if (centerPoint == Vector3.zero)
                return transform.position;
            else
                return centerPoint + transform.position;
        }
    }
    
    [Header("Events")]
    [SerializeField]
    UnityEvent onCloned;
    
    [HideInInspector, SerializeField] private int prevWaypointCount = 0;
    
    void Awake()
    {
        // Stops at the first waypoint that is already inactive, so later waypoints keep their
        // current state.
        for (int i = 0; i < wayPoints.Length; i++)
        {
            if (wayPoints[i].gameObject.activeSelf == false)
                break;
            wayPoints[i].gameObject.SetActive(false);
        }
    }
    
    void OnValidate()
    {
    }

    [Button("Shuffle Waypoints")]
    public void ShuffleWaypoints()
    {
        
    }

    /// <summary>
    /// Spawns a clone at every waypoint, delayed by the waypoint's distance from this object
    /// </summary>
    public void Spread()
    {
        // spawnRate is units per second: at 2, a waypoint 4 units away spawns after 2 seconds.
        float secondsPerUnit = 1 / spawnRate;
        
        foreach(Transform t in wayPoints)
        {
            float delay = Vector3.Distance(transform.position, t.position) * secondsPerUnit;

            // One coroutine per waypoint; they run side by side, so nearer waypoints spawn first.
            StartCoroutine(SpawnAfterDelay(t.position, t.rotation, delay));
        }
    }
    
    /// <summary>
    /// Position and rotation are captured when Spread runs, so moving a waypoint later does not
    /// move its clone.
    /// </summary>
    System.Collections.IEnumerator SpawnAfterDelay(Vector3 pos, Quaternion rotation, float delay)
    {
        yield return new WaitForSeconds(delay);

        GameObject cloneObject = Instantiate(clonePrefab, pos, rotation);

        onCloned?.Invoke();
        
        cloneObjects.Add(cloneObject);
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan * new Color(1, 1, 1, 0.1f);
        Gizmos.DrawCube(CenterPoint, areaSize);

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(CenterPoint, areaSize);
    }
}
