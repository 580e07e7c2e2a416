using UnityEngine;

/// <summary>
/// On every collision it relaunches itself halfway toward target. This needs a Rigidbody on the
/// same object.
/// </summary>
public class BounceTowardsTarget : MonoBehaviour
{
    [Header("Target Settings")] [Tooltip("The target transform that the object will bounce towards.")]
    public Transform target;
    
    [Header("Movement Settings")] [Tooltip("Time in seconds to hit the target.")]
    public float timeToTarget = 1f;

    [Header("Audio Settings")] [Tooltip("Sound played on bounce.")] [SerializeField] private AudioClip bounceSound;
    [HideInInspector]
    public float gravity;
    private Rigidbody rb;
    private Vector3 gizmoTarget;
    private Vector3 gizmoMe;


    void Start()
    {
        
        rb = GetComponent<Rigidbody>();

        // Launch assumes this magnitude acts straight down along -Y.
        gravity = Mathf.Abs(Physics.gravity.magnitude);  
    }

  
    

    /// <summary>
    /// Launches the object from a world position to a target world position over a specified time.
    /// </summary>
    /// <param name="startPosition">The start position in world space.</param>
    /// <param name="targetPosition">The target position in world space.</param>
    /// <param name="timeToTarget">Time in seconds to reach the target.</param>
    public void Launch(Vector3 startPosition, Vector3 targetPosition, float timeToTarget)
    {
        if (rb == null)
        {
            Debug.LogError("The prefab does not have a Rigidbody component!");
            return;
        }

        // Calculate the horizontal velocity (x, z)
        Vector3 toTarget = targetPosition - startPosition;
        // Gives horizontal speed plus vy = dy/T + g·T/2, so y returns to dy at time T. With dy =
        // 0, T = 1 and g = 9.81, vy = 4.905 m/s. A T of 0 divides by zero.
        Vector3 horizontalVelocity = new Vector3(toTarget.x, 0, toTarget.z) / timeToTarget;

        // Calculate the vertical component of velocity (accounting for gravity)
        float verticalVelocity = (toTarget.y / timeToTarget) + (0.5f * gravity * timeToTarget);

        // Calculate the launch velocity (horizontal + vertical)
        Vector3 launchVelocity = horizontalVelocity + new Vector3(0, verticalVelocity, 0);

        // Set velocity and add force
        rb.velocity *= .3f;
        // Leftover velocity is first cut to 30%, and VelocityChange then ignores mass. The arc is
        // exact only when that leftover is zero.
        rb.AddForce(launchVelocity, ForceMode.VelocityChange);
        
        
    }
    


    // Bounce on collision
    void OnCollisionEnter(Collision collision)
    {

        // Gizmo points only refresh on collisions.
        gizmoTarget = target.position;
        gizmoMe = transform.position;
        
        SoundManager.Instance.PlayAudioOnLocation(bounceSound,transform.position,volume:1,minDistance:500f,maxDistance:1,AudioRolloffMode.Logarithmic);
        
        // Aims at the midpoint. From 8 m away it aims for 4 m, then 2 m, closing in on the target
        // by halves.
        Launch(transform.position,Vector3.Lerp(target.position,transform.position, 0.5f),timeToTarget);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(gizmoMe,0.5f);
        
        Gizmos.color = Color.yellow;
         Gizmos.DrawWireSphere(Vector3.Lerp(gizmoTarget, gizmoMe, 0.5f),0.5f);
        
         Gizmos.DrawLine(gizmoMe, Vector3.Lerp(gizmoTarget, gizmoMe, 0.5f));
         
         Gizmos.color = Color.red;
         Gizmos.DrawWireSphere(gizmoTarget,0.5f);
        
        
         
    }


}
