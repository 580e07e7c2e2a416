/*
 * Drifts an object around its start point: a spring pulls it toward the origin, drag slows it and
 * it spins at a set rate, while a player inside its trigger sphere pushes it away harder the
 * nearer they are to the centre. All forces feed one velocity that Update turns into movement.
 */
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class FloatingPhysicsObject : MonoBehaviour
{
    [Header("Push Force Settings")]
    [Tooltip("Minimum force applied when player is at the edge of the trigger")]
    public float minPushForce = 5f;
    [Tooltip("Maximum force applied when player is at the center of the trigger")]
    public float maxPushForce = 15f;

    [Header("Return Force Settings")]
    [Tooltip("Spring force coefficient to return object to its origin")]
    public float returnForceStrength = 0.1f;
    [Tooltip("Drag coefficient to dampen velocity")]
    public float drag = 0.5f;

    [Header("Rotation Settings")]
    [Tooltip("Rotation speed in degrees per second for each axis")]
    public Vector3 rotationSpeed = new Vector3(3f, 2f, 8f);

    private Vector3 originPosition;
    private Vector3 velocity;
    private SphereCollider sphereCollider;

    [Button("Randomize Rotation")]
    public void RandomizeRotationSpeed()
    {
        rotationSpeed = new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(-10f, 10f));
    }

    void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        // The collider is forced to be a trigger so the player passes through it and only
        // OnTriggerStay applies the push.
        sphereCollider.isTrigger = true;
        originPosition = transform.position;
    }

    void Update()
    {
        Vector3 returnForce = -(transform.position - originPosition) * returnForceStrength;
        velocity += returnForce * Time.deltaTime;

        // Drag removes drag times deltaTime of the speed each frame: at 0.5 and 60 fps, that is
        // about 0.8% per frame.
        velocity -= velocity * drag * Time.deltaTime;

        transform.position += velocity * Time.deltaTime;

        transform.Rotate(rotationSpeed * Time.deltaTime);
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Transform playerTransform = other.transform;

            Vector3 pushDirection = this.transform.position - playerTransform.position;
            float distance = pushDirection.magnitude;

            pushDirection.Normalize();

            // Distance over the collider radius gives 0 at the centre and 1 at the edge; with
            // radius 5 and the player 2.5 away, the force is Lerp(15, 5, 0.5) = 10.
            float normalizedDistance = Mathf.Clamp01(distance / (sphereCollider.radius));
            float forceToApply = Mathf.Lerp(maxPushForce, minPushForce, normalizedDistance);

            velocity += pushDirection * forceToApply * Time.deltaTime;
        }
    }

    public void ResetToOrigin()
    {
        transform.position = originPosition;
        velocity = Vector3.zero;
    }
}
