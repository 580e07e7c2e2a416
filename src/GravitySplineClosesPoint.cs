/*
 * While active, points the player's gravity each frame at the nearest sampled point on a spline,
 * at a fixed strength of 32. PlayerController's static ground-hit event turns it on when the
 * ground is colliderObject, and off when the ground is anything else. The leave-ground event turns
 * it off. SetActiveGravity, EnableGravity and DisableGravity also set it. The subscriptions are
 * added on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.Splines;
using NaughtyAttributes;

public class GravitySplineClosesPoint : MonoBehaviour
{
    [SerializeField] private GameObject colliderObject;

    [ShowNonSerializedField]
    bool isActive;

    [SerializeField]
    Vector3 defaultGravity = new Vector3(0, -32, 0);

    [SerializeField]
    bool showDebugGizmos = true;

    [SerializeField]
    int sampleCount = 500;

    [SerializeField]
    SplineContainer splineContainer;

    private Transform playerTransform;

    private Vector3 currentGravity;
    private Vector3 closestSplinePoint;
    private float closestDistance;

    void Start()
    {
        if (colliderObject == null)
        {
            Debug.LogError($"MISSING COLLIDEROBJECT, DISABLING : {this.gameObject}", this);
        }

        currentGravity = defaultGravity;

        if (splineContainer == null)
        {
            Debug.LogError("Spline Container reference is not assigned!");
            return;
        }
    }

    void OnEnable()
    {
        PlayerController.OnGetGroundHit += OnPlayerGroundHit;
        PlayerController.OnLeaveGround += OnJump;
    }

    void OnDisable()
    {
        PlayerController.OnGetGroundHit -= OnPlayerGroundHit;
        PlayerController.OnLeaveGround -= OnJump;
    }

    void OnJump()
    {
        isActive = false;
    }

    /// <summary>
    /// Landing on any other object turns the pull off, so it stays on only while the player stands
    /// on colliderObject.
    /// </summary>
    void OnPlayerGroundHit(GameObject hitObj)
    {
        if (hitObj == colliderObject)
        {
            isActive = true;
            return;
        }

        isActive = false;
    }

    void Update()
    {
        if (!isActive)
        {
            return;
        }

        UpdateGravityDirection();
    }

    private void UpdateGravityDirection()
    {
        Vector3 playerPosition = PlayerData.instace.playerTransform.position;
        FindClosestPointOnSpline(playerPosition);

        // For a player at (0,5,0) whose nearest sample is (0,0,0), this gives (0,-1,0), scaled
        // later to (0,-32,0). A player exactly on the spline gives a zero vector.
        Vector3 gravityDirection = (closestSplinePoint - playerPosition).normalized;
        currentGravity = gravityDirection;

        ApplyGravityToPlayer();
    }

    private void FindClosestPointOnSpline(Vector3 targetPosition)
    {
        float minDistance = float.MaxValue;
        Vector3 closestPoint = Vector3.zero;

        Spline splineComponent = splineContainer.Spline;

        // The inclusive bound gives sampleCount + 1 samples, covering both ends of the spline: 500
        // means 501 evaluations per frame. sampleCount must be above zero, or t becomes 0/0.
        for (int i = 0; i <= sampleCount; i++)
        {
            float normalizedTime = (float)i / sampleCount;
            // EvaluatePosition returns container-local positions, so they are moved into world
            // space before comparing with the player.
            Vector3 splinePoint = splineContainer.transform.TransformPoint(SplineUtility.EvaluatePosition(splineComponent, normalizedTime));
            float distance = Vector3.Distance(targetPosition, splinePoint);
            if (distance < minDistance)
            {
                minDistance = distance;
                closestPoint = splinePoint;
            }
        }

        closestSplinePoint = closestPoint;
        closestDistance = minDistance;
    }

    private void ApplyGravityToPlayer()
    {
        // The strength is fixed at 32 here, whatever defaultGravity holds.
        currentGravity = currentGravity.normalized * 32;
        PlayerController.Instance.Gravity = currentGravity;
    }

    public void SetActiveGravity(bool isActive)
    {
        if(isActive)
        {
            EnableGravity();
            return;
        }

        DisableGravity();
    }

    [Button(enabledMode: EButtonEnableMode.Playmode)]
    public void EnableGravity()
    {
        isActive = true;
        Debug.Log("enable gravity");
    }

    [Button(enabledMode: EButtonEnableMode.Playmode)]
    public void DisableGravity()
    {
        isActive = false;
        Debug.Log("disable gravity");
    }
}
