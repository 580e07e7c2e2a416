/*
 * Switches the player's gravity to a configured vector when Activate is called, optionally
 * refusing while the player is not stably on the ground. Before the new gravity is assigned, the
 * character is set to orient toward gravity and ResetVelocity is called.
 */
using UnityEngine;

public class TEMPGravityShift : MonoBehaviour
{
    [SerializeField]
    private Vector3 gravityToShiftTo = new Vector3(0f, 0f, 0f);

    [SerializeField]
    private bool requireGrounded;

    private PlayerData playerData;

    void Start()
    {
        // Cached once here; Activate and SuperTempResetVel use this copy, while the grounded check
        // reads the singleton directly.
        playerData = PlayerData.instace;
    }

    public void Activate()
    {
        if(requireGrounded && !PlayerData.instace.playerController.Motor.GroundingStatus.IsStableOnGround)
        {
            Debug.Log("Player isn't grounded, returning.");
            return;
        }

        PlayerController.Instance.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;


        playerData.playerController.ResetVelocity();
        playerData.playerController.Gravity = gravityToShiftTo;
        
       
    }

    public void SuperTempResetVel()
    {
        playerData.playerController.ResetVelocity();
    }
}
