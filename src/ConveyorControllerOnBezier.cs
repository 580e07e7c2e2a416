/*
 * Pushes the player along a BezierSpline conveyor and turns their gravity toward the belt.
 * EnterTrigger samples the spline at the point closest to the player, adds velocity along the
 * spline direction and sets gravity opposite the spline's gravity normal. ExitTrigger delays the
 * reset by leavingConveyorDuration, so an entry within that time can cancel it. isStandingOnBelt
 * links the two methods, so the reset acts only after an entry.
 */
using Unity.Mathematics;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Serialization;
using DG.Tweening;


public class ConveyorControllerOnBezier : MonoBehaviour
{
    public BezierSpline spline;
    
    [Tooltip("Speed that is added to the player when standing on the conveyor")]
    [SerializeField]
    private float conveyorSpeed = 0.1f;
    
    [Space]
    [SerializeField, Tooltip("If true, the player will keep its gravity after leaving the conveyor")]
    private bool keepGravity;
    
    [Space]
    [SerializeField, 
     Tooltip("The time until the player resets its velocity and gravity after leaving the conveyor")]
    private float leavingConveyorDuration = 0.2f;
    
    private bool goingForward = true;
    
    private bool isStandingOnBelt;
    
    public bool KeepGravity
    {
        get {return keepGravity; }
        set{ keepGravity = value; }
    }
    
    public void EnterTrigger()
    {
        // Cancelling the queued reset keeps belt gravity when the player passes between
        // overlapping triggers.
        CancelInvoke(nameof(OnExitTrigger));
        isStandingOnBelt = true;
    
        if (isStandingOnBelt)
        {    
            float t = spline.FindClosestT(PlayerData.instace.playerTransform.position);
            Vector3 direction = spline.GetDirection(t);
            
            Vector3 accelleratingBeltVelocity = conveyorSpeed * direction;
            Vector3 gravityNormal = spline.GetGravityNormalAtPoint(t, PlayerData.instace.playerTransform.up);
            
            // Gravity magnitude is fixed at 30, whatever it was before.
            PlayerController.Instance.Gravity = -gravityNormal * 30;
            
            PlayerController.Instance.AddVelocity(accelleratingBeltVelocity);
        }
    }

    /// <summary>
    /// Each exit queues its own reset. Re-entering within leavingConveyorDuration cancels any
    /// pending reset.
    /// </summary>
    public void ExitTrigger()
    {
        //needs invoke due to spline trigger overlapping
        Invoke(nameof(OnExitTrigger), leavingConveyorDuration);
    }

    void OnExitTrigger()
    {
        
        if (isStandingOnBelt)
        {
            // With keepGravity set, belt gravity stays after leaving, but velocity is still reset.
            if (!keepGravity)
            {
                PlayerController.Instance.ResetGravity();
            }
            PlayerController.Instance.ResetVelocity();
            
            isStandingOnBelt = false;
        }
    
    }
    
}
