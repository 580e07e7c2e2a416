/*
 * Three values: Anchoring is zero, Climbing one, DeAnchoring two.
 */
namespace KinematicCharacterController.Walkthrough.ClimbingLadders
{
    public enum ClimbingState
    {
        Anchoring,
        Climbing,
        DeAnchoring
    }
}
