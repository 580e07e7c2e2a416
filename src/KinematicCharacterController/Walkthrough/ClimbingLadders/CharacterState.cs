/*
 * Default is zero and the default value; Climbing is one.
 */
namespace KinematicCharacterController.Walkthrough.ClimbingLadders
{
    public enum CharacterState
    {
        Default,
        Climbing
    }
}
