/*
 * Spawns a prefab at one normalized point of a spline and slides it along at travelSpeed, a
 * fraction of the spline per second, until it passes a target point. It then calls DropPlayer on
 * the prefab's RailsHookController and disables itself. Update does nothing until SpawnHook has
 * run. PauseMovementFor zeroes the speed for a while and then restores the value saved by
 * SpawnHook.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

public class HookSpawn : MonoBehaviour
{
    

    [SerializeField] private SplineContainer splineContainer;

    [Header("Spawn Settings")]
    [Range(0f, 1f)]
    [SerializeField] private float spawnT = 0f;

    [Range(0f, 1f)]
    [SerializeField] private float targetT = 1f;

    [Header("Movement")]
    [SerializeField] private float travelSpeed = 0.2f;
    private float travelSpeedBackup;

    [Header("Prefab")]
    [Tooltip("The GameObject to instantiate and move.")]
    [SerializeField] private GameObject prefab;

    private GameObject instance;
    private float currentT;
    private bool spawned = false;
    private RailsHookController hook;

    /// <summary>
    /// The clamp to Count - 1 followed by Clamp01 is written back, so the serialized value ends
    /// within 0..1, and a spline with a single knot forces it to 0.
    /// </summary>
    float SpawnT
    {
        get
        {
            spawnT = Mathf.Clamp(spawnT, 0, splineContainer.Spline.Count - 1);
            spawnT = Mathf.Clamp01(spawnT);

            return spawnT;
        }
    }

    float TargetT
    {
        get
        {
            targetT = Mathf.Clamp(targetT, 0, splineContainer.Spline.Count - 1);
            targetT = Mathf.Clamp01(targetT);

            return targetT;
        }
    }


    public void SpawnHook()
    {
        currentT = SpawnT;
        travelSpeedBackup = travelSpeed;
        spawned = true;

        float3 initialPos = splineContainer.EvaluatePosition(currentT);
        Vector3 spawnPos = new Vector3(initialPos.x, initialPos.y, initialPos.z);

        instance = Instantiate(prefab, spawnPos, Quaternion.identity);
        hook = instance.GetComponent<RailsHookController>();
    }

    void Update()
    {
        if (!spawned) return;
        if (instance == null) return;

        // currentT always heads toward 1, not toward targetT; with travelSpeed 0.2 the whole
        // spline takes 5 seconds, and the stop comes from the comparison below.
        currentT = Mathf.MoveTowards(currentT, 1f, travelSpeed * Time.deltaTime);
        float3 pos = splineContainer.EvaluatePosition(currentT);
        instance.transform.position = new Vector3(pos.x, pos.y, pos.z);
        
        // Because the step is per frame, currentT may pass targetT by up to one frame's step
        // before this triggers; disabling the component stops further movement.
        if (currentT >= TargetT)
        {
            OnSplineTargetReached();
            this.enabled = false;
        }
    }

    private void OnSplineTargetReached()
    {
        if (instance == null) return;
        if (hook != null)
        {
            // The target point is evaluated in the spline's local space and moved to world space
            // through the container's transform, then passed along with both parameters.
            var localPos = (Vector3)splineContainer.Spline.EvaluatePosition(targetT);
            var targetPos = splineContainer.transform.TransformPoint(localPos);
            hook.DropPlayer(currentT, targetT, targetPos);
        }
        else
            Debug.Log("The instantiated prefab does not have a RailsHookController component.");
    }

    public void PauseMovementFor(float time)
    {
        StartCoroutine(StartTImer(time));
    }

    System.Collections.IEnumerator StartTImer(float time)
    {
        travelSpeed = 0;
        yield return new WaitForSeconds(time);
        travelSpeed = travelSpeedBackup;
    }

    private void OnDrawGizmosSelected()
    {
        if (splineContainer == null) return;

        Gizmos.color = Color.red;
        // Red marks the spawn point and green the target; reading SpawnT and TargetT here also
        // clamps the stored fields in the editor.
        Gizmos.DrawWireSphere(splineContainer.EvaluatePosition(SpawnT), 0.2f);

        // Draw target marker
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(splineContainer.EvaluatePosition(TargetT), 0.2f);

        Gizmos.color = Color.yellow;
    }
}
