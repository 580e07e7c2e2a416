/*
 * On entering an animator state, sets the RandomTrigger float to a random 0–1 value with
 * probability chance, and to -1 otherwise.
 */
using UnityEngine;

public class RandomTriggerSetter : StateMachineBehaviour
{
    public float chance = 0.2f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Random.value < chance)
        {
            animator.SetFloat("RandomTrigger", Random.value);
        }
        else 
        {
            animator.SetFloat("RandomTrigger", -1);
        }
    }
}
