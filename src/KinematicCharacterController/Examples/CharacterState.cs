/*
 * A single state, Default, valued zero.
 */
namespace KinematicCharacterController.Examples
{
    public enum CharacterState
    {
        Default,
    }
}
