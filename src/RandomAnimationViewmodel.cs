/*
 * Plays one animation chosen at random from the viewmodel's collection, then finishes when that
 * clip ends.
 */
using UnityEngine;
using static GrabsiumViewmodelController;

public class RandomAnimationViewmodel : GrabsiumViewmodel
{
    bool choseAnimation;

    public RandomAnimationViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, int keyNum=0)
    : base(controller, viewmodel, hand, keyNum)
    {
    }

    public override void RecieveInput(ViewmodelInput input)
    {
        if (!choseAnimation)
        {
            // The int overload of Random.Range excludes the upper bound, so index runs from 0 to
            // Length - 1; only the first input picks, and the input's content is ignored.
            int index = Random.Range(0, viewmodel.animations.Length);
            UpdateAnimationIndex(index);
            choseAnimation = true;
        }
    }

    public override void RequestNextAnimation(int animIndex)
    {
        if (choseAnimation)
        {
            FinishViewmodel();
        }
    }

}
