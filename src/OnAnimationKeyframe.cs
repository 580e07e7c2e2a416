/*
 * Invokes UnityEvents when the current clip on Animator layer 0 passes a configured frame. Each
 * Update turns normalized time into a frame index within the current loop, and fires every entry
 * whose clip name matches and whose frame was crossed since the last update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class AnimationKeyframeData
{
    public int Keyframe;
    public string animation;
    public UnityEvent onKeyFrame;
}

public class OnAnimationKeyframe : MonoBehaviour
{
    [SerializeField] List<AnimationKeyframeData> animationEvents = new List<AnimationKeyframeData>();

    Animator animator;
    string lastStateName;
    int lastFrame;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (animator == null) return;

        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
        if (clipInfo.Length == 0) return;

        AnimationClip currentClip = clipInfo[0].clip;
        float frameRate = currentClip.frameRate;

        string stateName = stateInfo.fullPathHash.ToString();
        if (stateName != lastStateName)
        {
            lastStateName = stateName;
            // Resetting to -1 on a state change lets an event on frame 0 fire.
            lastFrame = -1;
        }

        // Example: normalizedTime 2.25, clip length 2 s at 30 fps gives 0.25 * 2 * 30 = frame 15.
        int currentFrame = Mathf.FloorToInt(Mathf.Repeat(stateInfo.normalizedTime, 1f) * currentClip.length * frameRate);
        if (currentFrame < lastFrame)
        {
            // The frame index went backwards, which means the clip looped, so this loop's events
            // can fire again.
            lastFrame = -1;
        }

        foreach (var evt in animationEvents)
        {
            if (evt.animation == currentClip.name)
            {
                int targetFrame = evt.Keyframe;

                // A crossing test instead of an equality test, so a frame skipped by a long Update
                // still fires exactly once per pass.
                if (lastFrame < targetFrame && currentFrame >= targetFrame)
                {
                    evt.onKeyFrame?.Invoke();
                }
            }
        }

        lastFrame = currentFrame;
    }
}
