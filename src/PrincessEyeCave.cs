/*
 * Scrubs an animation clip by a 0..1 value instead of playing it: Update01 sets a target, Update
 * eases toward it, maps it through profile and poses the object at that point of the clip.
 */
using UnityEngine;

public class PrincessEyeCave : MonoBehaviour
{
    [Range(0, 1)]
    public float percentage;
    private float targetPercentage;

    [Header("Animations")]
    public AnimationCurve profile;
    public AnimationClip clip;
    public Animator animator;

    private void Start()
    {
        // Speed 0 stops the Animator advancing by itself, so only the forced Play and Update(0)
        // below move the pose.
        animator.speed = 0;
    }

    public void Update01(float val)
    {
        targetPercentage = val;
    }

    public bool debug = false;
    public float debugPercentage = 0;

    private void Update()
    {
        if (clip == null)
        { return; }

        if (debug)
        {
            percentage = debugPercentage; ;
        }
        else
        {
            // Closes 6 times the frame time of the gap each frame, 10% per frame at 60 fps.
            percentage = Mathf.Lerp(percentage, targetPercentage, Time.deltaTime * 6);

        }

        float profileValue = profile.Evaluate(percentage);

        float controlledAnimationTime = clip.length * profileValue;

        clip.SampleAnimation(gameObject, controlledAnimationTime);

        animator.Play(clip.name, 0, profileValue);

        animator.Update(0);
    }
}
