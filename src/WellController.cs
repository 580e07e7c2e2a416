using System.Collections;
using UnityEngine;

public class WellController : MonoBehaviour
{
    private bool hasTriggered;

    /// <summary>
    /// Gravity points up at 30, and hasTriggered lets SetGravitySpitOut act.
    /// </summary>
    public void SetGravityReverse()
    {
        PlayerController.Instance.BonusOrientationMethod = BonusOrientationMethod.None;
        PlayerController.Instance.Gravity = new Vector3(0, 30, 0);
        hasTriggered = true;
    }

    public void SetGravitySpitOut()
    {
        // Acts only between SetGravityReverse and leaving the trigger; -90 is three times the -30
        // restored later.
        if(hasTriggered)
        {
            PlayerController.Instance.Gravity = new Vector3(0, -90, 0);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("hastriggered = " + hasTriggered);
            // Cleared on exit so a later spit-out does nothing until gravity is reversed again.
            hasTriggered = false;
            // Start the coroutine to check if the player is grounded
            StartCoroutine(CheckGrounded());
        }
    }
    private IEnumerator CheckGrounded()
    {

        // Check periodically if the player is grounded
        while (!PlayerController.Instance.Motor.GroundingStatus.IsStableOnGround)
        {
            Debug.Log("Player is not grounded yet...");
            yield return new WaitForSeconds(0.1f); // Wait for 0.1 seconds before checking again
        }

        // Normal gravity returns only once the player is stable on ground, polled every 0.1 s.
        PlayerController.Instance.Gravity = new Vector3(0, -30, 0);
        // Player is now grounded
        Debug.Log("Player is now grounded!");
    }

}
