/*
 * On interaction, fires an Animator trigger and plays a positional sound. In chained mode it then
 * fires a second animator's trigger after timeDelay seconds. In single mode, the Animate coroutine
 * holds a lock for delay seconds, and repeat interactions are ignored until it expires.
 */
using System.Collections;
using UnityEngine;

public class AnimationInteract : Interactable
{
    [SerializeField]
    private float delay = 1f;

    [SerializeField]
    private string TriggerName;

    [SerializeField]
    private AudioClip sound;

    [SerializeField]
    private Animator anim;

    private bool isAnimating;

    [SerializeField]
    private bool animateMoreThanOne;

    [SerializeField]
    private Animator anim2;

    [SerializeField]
    private string TriggerName2;

    [SerializeField]
    private float timeDelay = 5f;

    private void Start()
    {
        // Falls back to an Animator on this object when none was assigned in the inspector.
        if (anim == null)
            anim = GetComponent<Animator>();
    }

    public override void Interact()
    {
        base.Interact();

        if (animateMoreThanOne)
        {
            StartCoroutine(AnimateMoreThanOne());
            return;
        }

        if (!isAnimating && !animateMoreThanOne)
        {
            anim.SetTrigger(TriggerName);
            SoundManager.Instance.PlayAudioOnLocation(sound, this.transform.position, 1, 500);
            StartCoroutine(Animate());
        }
    }

    private IEnumerator AnimateMoreThanOne()
    {
        anim.SetTrigger(TriggerName);
        // Once the sound starts, the coroutine waits timeDelay seconds (5 by default) before
        // firing the second trigger.
        SoundManager.Instance.PlayAudioOnLocation(sound, transform.position, 1, 500); yield return new WaitForSeconds(timeDelay);
        anim2.SetTrigger(TriggerName2);
        yield return null;
    }

    private IEnumerator Animate()
    {
        isAnimating = true;
        yield return new WaitForSeconds(delay);
        isAnimating = false;
    }

}
