/*
 * Plays the animator's current clip on layer 0 at a fixed frame rate by stopping the animator and
 * stepping its playhead by hand.
 */
using UnityEngine;

public class QuantizeAnimation : MonoBehaviour
{
    public Animator animator;

    private bool HasClip => animator.GetCurrentAnimatorClipInfoCount(0) > 0;

    private AnimatorClipInfo Info => animator.GetCurrentAnimatorClipInfo(0)[0];

    private AnimationClip Clip => Info.clip;
    private string ClipName => Clip.name;
    private float ClipLength => Clip.length;
    private float TimeIncrease => Time.deltaTime * speed / ClipLength;

    public int FPS;
    private float playhead;

    private float quantizedPlayhead;

    private float Steps => ClipLength * FPS;
    private float speed;

    void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
            if (animator != null) Debug.LogWarning("animator exists but reference was not added to " + name);
        }

        if (animator == null)
        {
            Debug.LogError("Animator not set in inspector for " + name);
            enabled = false;
            return;
        }

        playhead = 0;

        speed = animator.speed;
        // Speed is kept for the manual clock, and zeroing it stops the animator advancing on its
        // own.
        animator.speed = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (!HasClip) return;

        // The playhead is normalized clip time and wraps at 1, so the clip loops.
        playhead += TimeIncrease;
        playhead %= 1;

        // For a 2 second clip at 12 FPS there are 24 steps, so a playhead of 0.51 snaps down to
        // 12/24 = 0.5.
        quantizedPlayhead = Mathf.Floor(playhead * Steps) / Steps;

        animator.Play(ClipName, 0, quantizedPlayhead);
        animator.Update(0f);
    }
}
