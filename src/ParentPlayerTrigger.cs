/*
 * While the Player is inside the trigger, the player controller is attached to the given
 * PhysicsMover. Leaving the trigger detaches it.
 */
using KinematicCharacterController;
using UnityEngine;

public class ParentPlayerTrigger : MonoBehaviour
{
    [SerializeField] private PhysicsMover mover;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerData.instace.playerController.EnableAttachedRidgidBody(mover);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerData.instace.playerController.DisableAttatchedRidgidBody();
        }
    }
}
