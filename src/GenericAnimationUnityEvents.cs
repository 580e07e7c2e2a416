/*
 * Sets Animator triggers on request, either by the parameter name chosen in the inspector or by a
 * name passed in.
 */
using NaughtyAttributes;
using UnityEngine;

public class GenericAnimationUnityEvents : MonoBehaviour
{
    [SerializeField, InfoBox("This currently only supports 'SetTrigger'"), InfoBox("Make sure object has an animator, else script very mad >c'")]
    private Animator animator;
    /// <summary>
    /// AnimatorParam fills the inspector list from the animator field's parameters, and the
    /// parameterless overload sets the name chosen there.
    /// </summary>
    [SerializeField, AnimatorParam("animator")] public string animationString;

    public void AnimationSetTrigger()
    {
        animator.SetTrigger(animationString);
    }
    
    public void AnimationSetTrigger(string trigger)
    {
        animator.SetTrigger(trigger);
    }
}
