/// <summary>
/// Three orientation choices, matching KinematicCharacterController.Examples.BonusOrientationMethod
/// member for member.
/// </summary>
public enum BonusOrientationMethod
{
    None,
    TowardsGravity,
    TowardsGroundSlopeAndGravity,
}
