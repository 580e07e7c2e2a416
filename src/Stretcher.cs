/*
 * While the player is inside this trigger, moves an object between two offsets according to how
 * far the player has walked from point1 toward point2. On each frame, Update projects the player
 * onto the point1–point2 segment to get a progress from 0 to 1. It maps that progress through
 * Curve and places moveObject at the blended offset added to its starting position.
 */
using UnityEngine;

public class Stretcher : MonoBehaviour
{
    private float currentprog;
    [SerializeField]
    private AnimationCurve Curve;
    private bool PlayerInside = false;
    private PlayerController playerCont;
    private PlayerData playerData;
    Vector3 defaultGravity = new Vector3(0, -30, 0);

    /// <summary>
    /// Offset from moveObject's start position used where the curve gives 0; value2 is used where
    /// it gives 1.
    /// </summary>
    [SerializeField]
    private Vector3 value1;
    [SerializeField]
    private Vector3 value2;
    [SerializeField]
    private Transform point1;
    [SerializeField]
    private Transform point2;
    [SerializeField]
    private Transform moveObject;

    /// <summary>
    /// Captured once in Start, so the offsets are always applied to the starting place rather than
    /// accumulating.
    /// </summary>
    private Vector3 moveObjectOriginPos;
    void Start()
    {
        moveObjectOriginPos = moveObject.position;
        playerData = PlayerData.instace;
    }

    public void ForceRemovePlayer()
    {
        PlayerInside = false;
    }
    void Update()
    {
        if (PlayerInside)
        {
            // Reads the player position from PlayerData.instace, cached in Start, not from the
            // collider that entered.
            float progress = GetProgress(point1.position, point2.position, playerData.playerTransform.position);
            moveObject.position = MoveObject(defaultGravity, value1, value2, progress) + moveObjectOriginPos;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerInside = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerInside = false;
        }
    }
    float GetProgress(Vector3 pointA, Vector3 pointB, Vector3 playerPos)
    {
        Vector3 AB = pointB - pointA; // Vector from A to B (Start)
        Vector3 AP = playerPos - pointA; // Vector from A to player

        // Compute projection factor
        float ABsqrMagnitude = AB.sqrMagnitude; // Squared length of AB
        // Clamping pins positions before point1 to 0 and past point2 to 1; with points 10 apart
        // and the player 4 along the line, t is 0.4.
        float t = Mathf.Clamp01(Vector3.Dot(AP, AB) / ABsqrMagnitude); // Dot product gives us the scalar projection

        // Compute projected point on AB
        Vector3 projection = pointA + t * AB;

        // Compute distances
        float distanceFromStartToProjection = Vector3.Distance(pointA, projection);
        // The projection's distance divided by the segment length gives back t, here 0.4; point1
        // and point2 must not coincide, or both divisions are by zero.
        float distanceFromStartToEnd = Vector3.Distance(pointA, pointB) ; // Total length of AB

        // Return the progression value (0 to 1)
        return distanceFromStartToProjection / distanceFromStartToEnd;
    }

    Vector3 MoveObject(Vector3 gravity, Vector3 startPosition, Vector3 endPosition, float progress)
    {
        // Vector3.Lerp clamps its factor, so even a curve that leaves 0–1 keeps the object between
        // value1 and value2.
        return Vector3.Lerp(startPosition, endPosition, Curve.Evaluate(progress));
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(point1.position, 0.5f);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(point2.position, 0.5f);
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(point1.position, point2.position);
    }
}
