/*
 * Lets events hide the tutorial instantly or force it into its EXIT state.
 */
using UnityEngine;

public class ResetTutorialAction : MonoBehaviour
{
    public void ResetTutorial() => Tutorial.INSTANCE.HideInstantly();

    public void FadeOutTutorial() => Tutorial.ForceSetState(Tutorial.STATES.EXIT);
}
