/*
 * Relays PlayerController ground events to inspector UnityEvents: onEnterAction fires only when
 * the ground hit is this object, while onExitAction fires on every ground leave.
 */
using FMODUnity;
using UnityEngine.Events;
using UnityEngine;

public class ConveyorCollisionDetection : MonoBehaviour
{
    public UnityEvent onEnterAction;
    public UnityEvent onExitAction;

    public bool playerDetected;

    /// <summary>
    /// Each subscription is paired with a removal in OnDisable, so a disabled object stops
    /// reacting.
    /// </summary>
    private void OnEnable()
    {
        PlayerController.OnGetGroundHit += GetGameObjectsCollision;
        PlayerController.OnLeaveGround += LeaveCollision;
    }

    private void OnDisable()
    {
        PlayerController.OnGetGroundHit -= GetGameObjectsCollision;
        PlayerController.OnLeaveGround -= LeaveCollision;
    }

    public void GetGameObjectsCollision(GameObject objectHit)
    {
        if (objectHit == gameObject)
        {
            onEnterAction.Invoke();
        }
    }

    public void LeaveCollision()
    {
        onExitAction.Invoke();
    }
}
