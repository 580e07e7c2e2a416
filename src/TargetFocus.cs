/*
 * Decides whether the camera is lined up with a target. IsAligning returns false while the player
 * moves; otherwise it takes the dot product of the camera parent's forward with the direction from
 * the camera to the target, and requires a value above 0.65 while MainCameraMover reports idle.
 * Derived classes reach the cached alignment, direction, timer and trigger flag through protected
 * properties.
 */
using UnityEngine;

public class TargetFocus : MonoBehaviour
{
    [SerializeField]
    protected Transform targetObject;

    private float alignment;
    private bool isAfk = false;
    private bool enteredTrigger = false;
    private float timer;

    private Vector3 directionToTarget;

    protected Vector3 HeartSpeed { get; set; }
    protected MainCameraMover mainCameraMover
    {
        get { return MainCameraMover.instance; }
    }

    protected Transform TargetObj
    {
        get
        {
            if (targetObject == null)
            {
                Debug.LogWarning("Target object not assigned. Setting the current object as target!");
                // A missing target falls back to this object's own transform and stores it, so the
                // warning is logged only on the first read.
                return targetObject = gameObject.transform;
            }

            return targetObject;
        }
        set { targetObject = value; }
    }

    protected float Alignment 
    { 
        get
        {
            return alignment;
        }
        set
        {
            alignment = value;
        }
    }

    protected Vector3 DirectionToTarget
    { 
        get
        {
            return directionToTarget;
        }
        set
        {
            directionToTarget = value;
        }
    }
    protected float Timer
    {
        get
        {
            return timer;
        }
        set
        {
            timer = value;
        }
    }

    protected bool EnteredTrigger
    {
        get
        {
            return enteredTrigger;
        }
        set
        {
            enteredTrigger = value;
        }
    }

    protected bool IsAFK 
    { 
        get
        {
            // Each read samples input and overwrites isAfk, so a value set earlier is replaced;
            // idle means no key is held and neither mouse axis has moved.
            return isAfk = !Input.anyKey && Input.GetAxis("Mouse X") == 0 && Input.GetAxis("Mouse Y") == 0;
        }
        set
        {
            isAfk = value;
        } 
    }

    private void Start()
    {
        if (mainCameraMover == null)
        {
            Debug.LogError("MainCameraMover instance not found. Ensure it exists in the scene.");
        }
    }

    public virtual bool IsAligning()
    {
        if (PlayerController.Instance.isMoving)
        {
            return false;
        }

        // The facing comes from camParent, while the origin of the direction is the camera mover's
        // own position.
        Vector3 camParforward = mainCameraMover.camParent.forward;

        directionToTarget = (TargetObj.position - mainCameraMover.transform.position).normalized;
        alignment = Vector3.Dot(camParforward, directionToTarget);

        // A dot of 0.65 is a cone of about 49 degrees. Idleness comes from mainCameraMover.isAFK,
        // not from this class's IsAFK.
        return alignment > 0.65f && mainCameraMover.isAFK;
    }
}
