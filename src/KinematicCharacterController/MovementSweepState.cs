/*
 * Four sweep states valued zero to three; Initial is the default.
 */
namespace KinematicCharacterController
{
    public enum MovementSweepState
    {
        Initial,
        AfterFirstHit,
        FoundBlockingCrease,
        FoundBlockingCorner
    }
}
