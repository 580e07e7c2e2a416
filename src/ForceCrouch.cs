/*
 * A trigger zone that sets PlayerData's forceCrouch flag while the player is inside and clears it
 * when the player leaves or when DisableEffect is called.
 */
using UnityEngine;

public class ForceCrouch : MonoBehaviour
{
    private bool crouching;
    
    

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            crouching = true;
            PlayerData.instace.forceCrouch = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            DisableEffect();
        }
    }

    public void DisableEffect()
    {
        crouching = false;
        PlayerData.instace.forceCrouch = false;
    }

    private void Update()
    {
        if(!crouching) return;
        // If the player is more than 60 units away while the zone is still marked active, the
        // controller is told to crouch and the local flag is cleared so this runs once;
        // PlayerData's flag is left as it is.
        if (Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position) > 60)
        {
            PlayerData.instace.playerController.ForceCrouch();
            crouching = false;
        }
    }
}
