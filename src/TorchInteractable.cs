/*
 * A lever interactable: each Interact plays a sound, animates the lever between two orientations
 * over animateTime, flips the state, and fires onInteract after interactDelay. Start flips state
 * to true, so the first interaction animates with -1, the "rotate up" case, and later interactions
 * alternate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TorchInteractable : Interactable
{
    [SerializeField]
    private float volume = 1f;

    [SerializeField]
    private AudioClip InteractSound;

    [SerializeField]
    private float rotationConstant = -1f;

    [SerializeField]
    private float rotationDistance = 2f;

    [SerializeField]
    private float animateTime = 2f;

    [SerializeField]
    private float interactDelay = 2f;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onInteract;

    [SerializeField]
    private GameObject leverObject;

    private bool animating;

    bool state;

    public override void Interact()
    {
        base.Interact();

        SoundManager.Instance.PlayAudioOnLocation(InteractSound, transform.position, volume, 15f);

        Debug.Log("should animate");

        // State true passes -1 and state false passes 1; the sign picks the direction below.
        StartCoroutine(AnimateLever(state ? -1 : 1));

        state = !state;

        // onInteract is delayed independently of the animation; with the defaults both take 2
        // seconds.
        StartCoroutine(StartOnInteract());
    }

    IEnumerator StartOnInteract()
    {
       yield return new WaitForSeconds(interactDelay);
        
        onInteract.Invoke();

        yield break;

    }

    void Start()
    {
        state = !state;
    }

    IEnumerator AnimateLever(float targetState)
    {
        // Interaction is blocked for the whole animation and turned back on at its end.
        CanInteract = false;
        float timeAnimating = 0;
        animating = true;
        while (timeAnimating < animateTime)
        {

            timeAnimating += Time.deltaTime;

            float animateProgress = timeAnimating / animateTime;

            if(targetState < 0) //rotate up
            {

                // With constant -1 and distance 2, progress 0 points the lever along up minus
                // right and 1 along up plus right; the else branch runs the same path in reverse.
                leverObject.transform.forward = transform.right * rotationConstant + transform.up + (rotationDistance * transform.right * animateProgress);
            } else
            {
                leverObject.transform.forward = transform.right * rotationConstant + transform.up + (rotationDistance * transform.right * (1f - animateProgress));
            }
            yield return null;
        }
        // The final pose is set exactly because the last frame's progress usually passes 1.
        if (targetState < 0) //rotate up
        {

            leverObject.transform.forward = transform.right * rotationConstant + transform.up + (rotationDistance * transform.right * 1);
        }
        else
        {
            leverObject.transform.forward = transform.right * rotationConstant + transform.up + (rotationDistance * transform.right * 0);
        }

        animating = false;
        CanInteract = true;
        yield break;
    }
}
