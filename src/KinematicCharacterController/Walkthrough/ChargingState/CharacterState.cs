/*
 * Default is zero and the default value; Charging is one.
 */
namespace KinematicCharacterController.Walkthrough.ChargingState
{
    public enum CharacterState
    {
        Default,
        Charging
    }
}
