/*
 * Plays three princess animator triggers as coroutines, each guarded by canPlayAnim so that the
 * guarded ones never overlap a running sequence. Each sequence sets its has-flag only when its
 * wait ends. The low-to-high move runs only after the appear sequence and before either later
 * step. During it, player movement is turned off and Update forces the camera look every frame.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class PrincessMovementChecks : MonoBehaviour
{
    [SerializeField]
    Animator princessAnimator;

    [ReadOnly]
    [SerializeField]
    bool canPlayAnim = true;

    [ReadOnly]
    [SerializeField]
    bool hasAppeared, hasMovedFromLowToHigh, hasRemovedFinger;

    [ReadOnly]
    [SerializeField]
    bool forceRotate;

    public void AppearAnim()
    {
        // No canPlayAnim check is made here; the coroutine clears the flag itself.
        StartCoroutine(AppearEnum());
    }

    IEnumerator AppearEnum()
    {
        canPlayAnim = false;
        princessAnimator.SetTrigger("Appear");

        yield return new WaitForSeconds(28.57f);
        hasAppeared = true;
        canPlayAnim = true;
        yield return null;
    }

    public void MoveFromLowToHighAnim()
    {
        if (hasAppeared && !hasMovedFromLowToHigh && !hasRemovedFinger && canPlayAnim)
        {
            StartCoroutine(MoveFromLowToHighEnum());
        }
    }

    public void RemoveFingerAnim()
    {
        
        // Only the busy flag is checked, so this step does not depend on the appear or low-to-high
        // flags.
        if (canPlayAnim)
        {
            StartCoroutine(RemoveFingerEnum());
        }
    }

    IEnumerator MoveFromLowToHighEnum()
    {
        canPlayAnim = false;
        // canPlayAnim is already false, so other guarded calls are refused during this 1.65 s
        // lead-in too.
        yield return new WaitForSeconds(1.65f);

        PlayerData.instace.canMove = false;
        forceRotate = true;
        princessAnimator.SetTrigger("LowToHigh");

        yield return new WaitForSeconds(14.28f);

        PlayerData.instace.canMove = true;
        forceRotate = false;
        hasMovedFromLowToHigh = true;
        canPlayAnim = true;
        yield return null;
    }

    private void Update()
    {
        if (!forceRotate)
            return;

        // Runs each frame only between the movement lock and unlock in MoveFromLowToHighEnum.
        MainCameraMover.instance.ForceHandleMouseLook(89.9f, 360);
    }

    IEnumerator RemoveFingerEnum()
    {
        canPlayAnim = false;

        princessAnimator.SetTrigger("RemoveFinger");

        yield return new WaitForSeconds(14.28f);
        hasRemovedFinger = true;
        canPlayAnim = true;
        yield return null;
    }
}
