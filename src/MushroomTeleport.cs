/*
 * Interactable that runs the base interaction, then teleports the player instantly to
 * teleportLocation's position through the player controller.
 */
using UnityEngine;

public class MushroomTeleport : Interactable
{
    [SerializeField] private Transform teleportLocation;
    [SerializeField] private GameObject mandelBoxQuad;
    [SerializeField] private GameObject[] objectsToDespawn;
    
    public override void Interact()
    {
        base.Interact();
        
        PlayerData.instace.playerController.TeleportToPointInstant(teleportLocation.position);
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
