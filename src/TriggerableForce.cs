/*
 * Applies a one-off impulse to this object's Rigidbody when ApplyImpulse is called. The impulse
 * aims either toward a world-space point or along a fixed direction. The editor gizmo draws the
 * same target so it can be placed visually.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TriggerableForce : MonoBehaviour
{
    [Header("Force Settings")]
    [SerializeField] private float impulseForce = 10f;
    public Vector3 targetPoint = Vector3.zero;
    [SerializeField] public bool useAsDirection = false;
    private Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();

        if (rb == null)
        {
            Debug.LogWarning("ImpulseForce: No Rigidbody component found on " + gameObject.name);
        }
    }

    public void ApplyImpulse()
    {
        Vector3 direction;
        if(useAsDirection)
        {
            // In direction mode targetPoint is a vector. It is normalized so only impulseForce
            // sets the strength, and a zero vector gives no force.
            direction = targetPoint.normalized;
        }
        else
        {
            direction = (targetPoint - transform.position).normalized;
        }
        rb.AddForce(direction * impulseForce, ForceMode.Impulse);
    }

    private void OnDrawGizmos()
    {
        // Draw a sphere at the target point in the editor
        Gizmos.color = Color.red;

        if (useAsDirection)
        {
            // In direction mode the vector is drawn from the object's position.
            Vector3 absoluteTarget = transform.position + targetPoint;
            Gizmos.DrawWireSphere(absoluteTarget, 0.3f);
            Gizmos.DrawLine(transform.position, absoluteTarget);
        }
        else
        {
            Gizmos.DrawWireSphere(targetPoint, 0.3f);
            Gizmos.DrawLine(transform.position, targetPoint);
        }
    }
}
