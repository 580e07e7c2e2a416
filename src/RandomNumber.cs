/*
 * On an Animator state, sets the RandomAnimIndex integer to a random value from 1 to 50 near the
 * end of each loop.
 */
using UnityEngine;

public class RandomNumber : StateMachineBehaviour
{
    private bool hasLooped;
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime % 1 is the progress within the current loop. The value is set once past
        // 95%, and the flag clears again within the first 5% of the next loop.
        if (stateInfo.normalizedTime % 1 > 0.95f && !hasLooped)
        {
            animator.SetInteger("RandomAnimIndex", Random.Range(1,51));
            hasLooped = true;
        }
        else if (stateInfo.normalizedTime % 1 < 0.05f)
        {
            hasLooped = false;
        }
    }
}
