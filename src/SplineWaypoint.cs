/*
 * Places its object on a spline at a normalized position whenever inspector values change,
 * including in edit mode, and exposes that position and a move duration for other scripts.
 */
using UnityEngine;
using UnityEngine.Splines;

[ExecuteInEditMode]
public class SplineWaypoint : MonoBehaviour
{
    [SerializeField, Range(0, 1)] private float tValue;
    [SerializeField] private float moveDuration = 2f;
    [SerializeField] private SplineContainer splineContainer;
    
    public float TValue { get => tValue; }
    public float MoveDuration { get => moveDuration; }

    private void OnValidate()
    {
        // Without a container the object stays where it is; a tValue of 0 puts it at the spline
        // start and 1 at the end.
        if (splineContainer != null && splineContainer.Spline != null)
        {
            Vector3 worldPos = splineContainer.transform.TransformPoint(
                SplineUtility.EvaluatePosition(splineContainer.Spline, tValue));
            transform.position = worldPos;
        }
    }
}
