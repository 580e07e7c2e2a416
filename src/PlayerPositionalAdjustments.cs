/*
 * Turns the player's progress from FurthestPoint toward Goal into a 0 to 1 value that is pushed to
 * every IAdjustable item. Start measures the full span, minus GoalRadius, and uses it as the
 * starting closest distance. Update only pushes a value when the player is both closer to the goal
 * edge and farther from the start point than ever before, so the values only rise. The component
 * stops once the player reaches the goal radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPositionalAdjustments : MonoBehaviour
{
    [SerializeField] private Transform FurthestPoint = null;
    [SerializeField] private Transform Goal = null;
    [SerializeField] private float GoalRadius = 0;
    [SerializeField] private bool debug;

    private float maxDistance;

    private float distanceToB;
    private float distanceToA;

    private float closestRegisteredValue;
    /// <summary>
    /// Starts at 0, so the first update only needs the player to be closer to the goal than the
    /// full span.
    /// </summary>
    private float furthestRegisteredValue;
    public List<IAdjustable> items;

    private void Awake() 
    {
    }
    
    void Start()
    {
        maxDistance = Vector3.Distance(Goal.position, FurthestPoint.position);
        maxDistance -= GoalRadius;
        closestRegisteredValue = maxDistance;
    }

    void Update()
    {
        distanceToB = Vector3.Distance(Goal.position, PlayerData.instace.playerTransform.position);
        distanceToB -= GoalRadius;
        // Clamping means that anywhere inside the goal radius counts as distance 0, which gives a
        // percentage of 1 and disables the component.
        distanceToB = Mathf.Max(0, distanceToB);

        distanceToA = Vector3.Distance(FurthestPoint.position, PlayerData.instace.playerTransform.position);

        if (closestRegisteredValue > distanceToB && furthestRegisteredValue < distanceToA) 
        {
            closestRegisteredValue = distanceToB;
            furthestRegisteredValue = distanceToA;

            // For example, a span of 20 with the player 5 from the goal edge gives 5 / 20 = 0.25,
            // so the items receive 0.75.
            float percentage = closestRegisteredValue / maxDistance;
            percentage = 1 - percentage;
            items.ForEach(x => x.UpdateProperty(percentage));
        }

        if (distanceToB == 0) 
        {
            enabled = false;
        }
    }

    private void OnDrawGizmos()
    {
        if (!debug) { return; }
        if (Goal == null) { return; }
        if (FurthestPoint == null) { return; }

        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawSphere(Goal.position, GoalRadius);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(FurthestPoint.position, 1);

        Gizmos.DrawLine(FurthestPoint.position, Goal.position);
    }
}
