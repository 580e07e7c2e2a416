/*
 * Bonus orientation choices; None is zero and the default value.
 */
namespace KinematicCharacterController.Examples
{
    public enum BonusOrientationMethod
    {
        None,
        TowardsGravity,
        TowardsGroundSlopeAndGravity,
    }
}
