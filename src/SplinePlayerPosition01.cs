/*
 * Reports each frame, as a 0..1 value, how far along a spline the point nearest the camera mover's
 * transform lies, optionally reversed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;

public class SplinePlayerPosition01 : MonoBehaviour
{
    public UnityEvent<float> OnValueChanged;

    [Space(50)]

    public SplineContainer splineContainer;
    public bool invert;

    private Transform player;



    private void Start()
    {
        player = MainCameraMover.instance.transform;


    }

    private void Update()
    {
        // The spline's points are in the container's local space, so the position is converted
        // into it before the search.
        Unity.Mathematics.float3 playerPosWorld = splineContainer.transform.InverseTransformPoint(player.position);

        SplineUtility.GetNearestPoint(splineContainer.Spline, playerPosWorld, out Unity.Mathematics.float3 location, out float percent);

        if (invert)
        {
            // Reverses the direction, so 0.3 becomes 0.7.
            percent = 1 - percent;
        }

        OnValueChanged?.Invoke(percent);
    }
}
