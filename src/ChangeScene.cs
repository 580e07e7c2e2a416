using NaughtyAttributes;
using UnityEngine;

public class ChangeScene : StateMachineBehaviour
{
    [Scene][SerializeField] int scene;

    /// <summary>
    /// Entering a state with this behaviour loads the scene with build index scene.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SceneController.LoadScene(scene);
    }
}
