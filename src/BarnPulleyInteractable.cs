/*
 * Moves a cart from cartOrigin toward cartTarget in equal steps, one per interaction, and raises
 * onComplete once the interaction count reaches interactTimes. Interact turns interaction off,
 * starts a cooldown coroutine that turns it back on after cooldownTime, then either completes the
 * puzzle or starts RopeLogic. RopeLogic can trigger the animator, then eases the cart over
 * ropePullTime along ropeAnimationCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class BarnPulleyInteractable : Interactable
{
    [SerializeField] private int interactTimes = 4;
    [SerializeField] private float cooldownTime;
    [SerializeField] private float ropePullTime = 1;
    [SerializeField] private AnimationCurve ropeAnimationCurve;
    [SerializeField] private Transform cartOrigin;
    [SerializeField] private Transform cartTarget;
    [SerializeField] private GameObject cart;
    [SerializeField] private bool TEMPignoreAnimations = false;
    [SerializeField] private AudioClip InteractSound;
    
    public UnityEvent onComplete;
    public UnityEvent onInteract;

    private int currentInteractTimes;
    private IEnumerator stopInteractCoroutine;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public override void Interact()
    {
        base.Interact();
        CanInteract = false;
        
        // The coroutine is kept in a field so CompletePuzzle can stop this exact instance.
        stopInteractCoroutine = InteractCooldown();
        StartCoroutine(stopInteractCoroutine);

        currentInteractTimes++;
        if (currentInteractTimes >= interactTimes)
        {        
            CompletePuzzle();

            Debug.Log("Puzzle Complete");
            return;
        }

        StartCoroutine(RopeLogic());
        onInteract.Invoke();
    }

    IEnumerator RopeLogic()
    {
        var timer = 0f;

        if (TEMPignoreAnimations == false)
        {
            animator.SetTrigger("play");
        }

        // The float cast avoids integer division; with interactTimes 4 and currentInteractTimes 2,
        // the cart goes from 25% to 50% of the path.
        var origin = Vector3.Lerp(cartOrigin.position, cartTarget.position, (currentInteractTimes - 1) / (float)interactTimes); ;
        var target = Vector3.Lerp(cartOrigin.position, cartTarget.position, currentInteractTimes / (float)interactTimes);;

        while (timer < ropePullTime)
        {
            timer += Time.deltaTime;

            // The timer can pass ropePullTime on the last frame, so the curve may be read just
            // beyond 1.
            cart.transform.position = Vector3.Lerp(origin, target, ropeAnimationCurve.Evaluate(timer / ropePullTime));
            yield return null;
        }
    }

    private void CompletePuzzle()
    {
        // Stopping the pending cooldown keeps CanInteract from being set back to true, which
        // leaves the pulley locked for good.
        StopCoroutine(stopInteractCoroutine);
        onComplete.Invoke();
        CanInteract = false;
    }

    private IEnumerator InteractCooldown()
    {
        yield return new WaitForSeconds(cooldownTime);
        CanInteract = true;
    }
}
