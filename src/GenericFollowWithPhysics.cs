/*
 * Makes a PhysicsMover platform follow another transform's pose and, while the player is within
 * distanceThreshold, turns the player's gravity to point along the platform. Update watches the
 * distance and switches the gravity override on or off. UpdateMovement, which the mover calls
 * because this class is its IMoverController, copies the target pose and rewrites the player's
 * gravity each step while the override is active.
 */
using KinematicCharacterController;
using UnityEngine;

[RequireComponent(typeof(PhysicsMover))]
public class GenericFollowWithPhysics : MonoBehaviour, IMoverController
{
    [SerializeField] Transform followThisTransform; 
    [SerializeField] bool gravityFollowsTransform = true;
    [SerializeField] float gravityStrength = -30f;
    [SerializeField] float gravitySharpness = 20f;
    [SerializeField] float distanceThreshold = 5f;

    private PhysicsMover mover;

    private bool playerInside = false;
    private Coroutine disableGravityCoroutine;
    Vector3 defaultGravity;

    void Start()
    {
        mover = GetComponent<PhysicsMover>();
        // Registering as MoverController is what makes the mover call UpdateMovement.
        mover.MoverController = this;

    }

    private void Update()
    {
        if (Vector3.Distance(transform.position, PlayerData.instace.playerTransform.position) <= distanceThreshold)
        {
            if (!playerInside)
            {
                EnableLockedGravity();
            }
        }
        else if (playerInside && disableGravityCoroutine == null)
        {
            DisableLockedGravity();
        }

    }

    public void UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, float deltaTime)
    {
        goalPosition = followThisTransform.position;
        goalRotation = followThisTransform.rotation;

        if (playerInside && gravityFollowsTransform)
        {
            Vector3 dir = goalRotation * Vector3.up;
            // A negative gravityStrength pulls against the platform's up, e.g. an up of (0,1,0)
            // with -30 gives a gravity of (0,-30,0).
            Vector3 normalDir = dir.normalized * gravityStrength;
            PlayerData.instace.playerController.Gravity = normalDir;
        }

    }

    public void EnableLockedGravity()
    {
        // The player's original gravity is cached here, and DisableLockedGravity writes it back
        // together with the default orientation method and a sharpness of 10.
        defaultGravity = PlayerData.instace.playerController.UnscaledGravity;
        PlayerData.instace.playerController.BonusOrientationSharpness = gravitySharpness;
        PlayerData.instace.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;

        playerInside = true;
    }

    public void DisableLockedGravity()
    {
        PlayerData.instace.playerController.Gravity = defaultGravity;
        PlayerData.instace.playerController.BonusOrientationMethod = PlayerData.instace.defaultOrientationMethod;
        PlayerData.instace.playerController.BonusOrientationSharpness = 10;

        playerInside = false;
    }
}
