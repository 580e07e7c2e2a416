/*
 * Two orientation choices; TowardsCamera is zero and the default value.
 */
namespace KinematicCharacterController.Examples
{
    public enum OrientationMethod
    {
        TowardsCamera,
        TowardsMovement,
    }
}
