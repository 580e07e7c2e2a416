using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

/// <summary>
/// While the player is on the belt, each frame pushes them along the spline tangent at the nearest
/// point and points their gravity into the belt surface.
/// </summary>
[RequireComponent(typeof(SplineContainer))]
public class ConveyorBeltController : MonoBehaviour
{
    [SerializeField] float speed = 0.01f;

    SplineContainer splineContainer;

    private Vector3 incrementedVelocity;
    private Vector3 conveyorTangent;
    private float nearestT;
    
    private bool enteredBelt;
    
    void Start()
    {
        splineContainer = GetComponent<SplineContainer>();
    }

    //follow spline calculations in update
    void Update()
    {
        if (enteredBelt)
        {
            FollowAlongSpline();
        }
    }

    //shift player gravity to a new gravity direction
    void ShiftGravity(Vector3 gravityDirection)
    {
        // Gravity magnitude is fixed at 30 for any direction passed in.
        PlayerController.Instance.Gravity =  gravityDirection * 30;
    }

    void FollowAlongSpline()
    {
        //gets nearest point t value
        SplineUtility.GetNearestPoint(splineContainer.Spline, transform.InverseTransformPoint(PlayerData.instace.playerTransform.position), out float3 nearestPoint, out nearestT);
        
        //gets spline tangents at that point, from the belt's local space into world space
        conveyorTangent = transform.TransformDirection(SplineUtility.EvaluateTangent(splineContainer.Spline, nearestT));
        // Tangent length varies with knot spacing, so it is normalized to keep the push equal to
        // speed.
        conveyorTangent = conveyorTangent.normalized;

        //makes conveyor velocity fron that point
        incrementedVelocity = speed * conveyorTangent;

        // This runs every Update while on the belt, so speed is added per frame, not per second.
        PlayerController.Instance.AddVelocity(incrementedVelocity);

        Vector3 conveyorNormal = -CalculateUpVector();
        ShiftGravity(conveyorNormal);
    }

    //calculates up vector using spline tangent
    private Vector3 CalculateUpVector()
    {
        // If the tangent is parallel to world up, the cross product is zero and the resulting
        // gravity is zero.
        Vector3 right = Vector3.Cross(Vector3.up, conveyorTangent).normalized;
        Vector3 up = Vector3.Cross(conveyorTangent, right).normalized;
        return up;
    }

    //called when player enter conveyor belt
    public void EnterBelt()
    {
        enteredBelt = true;
    }

    //called when player exit conveyor belt
    public void ExistedBeltSite()
    {
        // A repeated exit does nothing, so gravity is not reset twice and no second velocity reset
        // is queued.
        if(enteredBelt == false)
            return;
    
    
        enteredBelt = false;
        PlayerController.Instance.ResetGravity();
        // Gravity resets at once, but velocity only after 0.2 s, so the player keeps the belt's
        // momentum briefly.
        Invoke(nameof(ResetVelocity),0.2f);    
    }

    void ResetVelocity()
    {
        PlayerController.Instance.ResetVelocity();
    }
}
