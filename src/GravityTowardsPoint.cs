/*
 * Pulls the player toward this object's position while active by rewriting the player's gravity
 * every frame. The strength is the magnitude of UnscaledGravity at activation. Activation comes
 * from a Player-tagged trigger entry, when activateByItself is set, or from Activate. It requires
 * canActivate and, optionally, stable ground. Deactivate or a trigger exit, when
 * deactivateByItself is set, stops the pull.
 */
using NaughtyAttributes;
using UnityEngine;

public class GravityTowardsPoint : MonoBehaviour
{
    [SerializeField]
    private bool deactivateByItself = false;

    [SerializeField]
    [Tooltip("Require player to be grounded before enabling gravity")]
    private bool requireGrounded = true;

    [SerializeField]
    private bool activateByItself = true;

    [ReadOnly]
    public bool isActive = false;

    /// <summary>
    /// This starts false, so nothing activates until EnableCanActivate is called.
    /// </summary>
    [ReadOnly]
    public bool canActivate = false;

    private PlayerController player
    {
        get
        {
            return PlayerController.Instance;
        }
    }

    private float gravityMagnitude;

    void Update()
    {
        if(!isActive)
        {
            return;
        }

        ApplyGravityTowardsPoint();
    }

    void ApplyGravityTowardsPoint()
    {
        Vector3 playerPosition = player.transform.position;
        // A player 4 units below this object with magnitude 32 gets gravity (0,32,0). The
        // direction is recomputed each frame as the player moves.
        Vector3 gravityDirection = (this.gameObject.transform.position - playerPosition).normalized * gravityMagnitude;
        player.Gravity = gravityDirection;
    }

    public void Activate()
    {
        // Only while allowed by EnableCanActivate; DisableCanActivate stops new pulls.
        if (!canActivate) return;
        // Grounding is read through PlayerData's controller, while the pull itself goes through
        // PlayerController.Instance.
        if(requireGrounded && !PlayerData.instace.playerController.Motor.GroundingStatus.IsStableOnGround)
        {
            Debug.Log($"Player isn't grounded, returning.");
            return;
        }

        isActive = true;
        // The strength is captured once here, so later changes to UnscaledGravity take effect only
        // on the next Activate.
        gravityMagnitude = player.UnscaledGravity.magnitude;
    }

    public void DisableCanActivate()
    {
        canActivate = false;
    }

    public void EnableCanActivate()
    {
        canActivate = true;
    }

    public void Deactivate()
    {
        isActive = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && activateByItself)
        {
            Activate();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && deactivateByItself)
        {
            Deactivate();
        }
    }
}
