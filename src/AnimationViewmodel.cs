using UnityEngine;

/// <summary>
/// Basic animation viewmodel for simple animation sequences.
/// </summary>
public class AnimationViewmodel : GrabsiumViewmodel
{
    public AnimationViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand) : base(controller, viewmodel, hand, 0)
    {
    }

    /// <summary>
    /// Ignores input; only completed animations move this viewmodel forward.
    /// </summary>
    public override void RecieveInput(ViewmodelInput input)
    {
        // AnimationViewmodel doesn't handle user input - it's for passive animations
    }

    public override void RequestNextAnimation(int animIndex)
    {
        // Steps one animation per completion, e.g. finishing 1 plays 2, or plays 0 when reversed.
        if (!reversed)
        {
            UpdateAnimationIndex(animIndex + 1);
        }
        else
        {
            UpdateAnimationIndex(animIndex - 1);
        }
    }
}
