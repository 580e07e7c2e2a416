/*
 * Holds the shared flocking parameters for BoidLogic and the centre point a flock is pulled
 * toward. The first instance to wake becomes Instance; the static properties return its serialized
 * values or the default constants when no instance exists, and GetColliderVector then returns
 * zero.
 */
using UnityEngine;

public class BoidsController : MonoBehaviour
{
    private const float
        DEFAULT_NEIDIST = 2.0f,
        DEFAULT_TOOCLOSEDIST = 1f,
        DEFAULT_ROTCOEFF = 4.0f,
        DEFAULT_VELOCITY = 6.0f,
        DEFAULT_VELVARIATION = 0.25f;

    public static BoidsController Instance
    {
        get
        {
            return _instance;
        }
    }

    static BoidsController _instance;


    [SerializeField] private float rotationCoeff = DEFAULT_ROTCOEFF;
    [SerializeField] private float neighborDist = DEFAULT_NEIDIST;
    [SerializeField] private float tooCloseDist = DEFAULT_TOOCLOSEDIST;
    [SerializeField] private float velocity = DEFAULT_VELOCITY;
    [SerializeField] private float velocityVariation = DEFAULT_VELVARIATION;
    [SerializeField] private float radius = 6f;

    /// <summary>
    /// Boids fall back to these constants before Awake has run or when no controller is in the
    /// scene.
    /// </summary>
    public static float NeighborDist => Instance != null ? Instance.neighborDist : DEFAULT_NEIDIST;
    public static float TooCloseDist => Instance != null ? Instance.tooCloseDist : DEFAULT_TOOCLOSEDIST;
    public static float RotationCoeff => Instance != null ? Instance.rotationCoeff : DEFAULT_ROTCOEFF;
    public static float Velocity => Instance != null ? Instance.velocity : DEFAULT_VELOCITY;
    public static float VelocityVariation => Instance != null ? Instance.velocityVariation : DEFAULT_VELVARIATION;


    private void Awake()
    {
        // A second controller logs an error and leaves the first one as Instance.
        if (_instance == null)
            _instance = this;
        else
            Debug.LogError("Multiple boidsControllers", this);
    }

    /// <summary>
    /// Returns zero within 5 units of the controller; beyond that, a vector toward the centre whose
    /// length grows linearly to 1 at 10 units, so a boid 7.5 units out gets length 0.5.
    /// </summary>
    public static Vector3 GetColliderVector(Transform boidTransform)
    {
        if (Instance == null)
            return Vector3.zero;

        var distToCenter = Vector3.Distance(boidTransform.position, Instance.transform.position);
        var minDist = 5f;
        if (distToCenter > minDist)
        {
            var diff = (Instance.transform.position - boidTransform.position).normalized;

            var dist = Mathf.Clamp01((distToCenter - minDist) / minDist);
            // Draws ten times the returned vector in green so it can be seen in the Scene view.
            Debug.DrawLine(boidTransform.position, boidTransform.position + diff * dist * 10f, Color.green);

            return diff * dist;
        }

        return Vector3.zero;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // radius only sizes this gizmo; the pull uses its own fixed 5-unit threshold.
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
