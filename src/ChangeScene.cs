using NaughtyAttributes;
using UnityEngine;

public class ChangeScene : StateMachineBehaviour
{
    /// <summary>
    /// Entering a state with this behaviour runs no code.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
