/*
 * Counts cuts made through a GenericInteractable and fires a per-cut event for each; once the
 * required number is reached, it runs a timed chain of events ending in the moon scaling. Each cut
 * blocks interaction for timeBetweenCuts and reopens it only while the chain is unbroken. Public
 * methods parent the moon to the princess's hand and release it again, turning on the inverted
 * sphere on release.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class FinalStakeAction : MonoBehaviour
{
    [SerializeField]
    private GameObject princessHand;
    [SerializeField]
    private GameObject moon;
    [SerializeField]
    private GameObject disabledInvertedSphere;

    [SerializeField]
    private int cutsNeededToDestroy = 3;
    [SerializeField]
    private float timeBetweenCuts = 1f;

    [SerializeField]
    private float delayBetween1and2 = 0.25f;
    [SerializeField]
    private float delayBetween2AndPrincessGrab = 0.25f;
    [SerializeField]
    private float delayBetweenGrabAndMoonscale = 0.25f;

    [ReadOnly]
    [SerializeField]
    private int currentNumberOfCuts = 0;

    [ReadOnly]
    [SerializeField]
    private bool broken = false;

    [SerializeField]
    private List< UnityEvent> onInteractEvents;
    [SerializeField]
    private UnityEvent onBroken1;
    [SerializeField]
    private UnityEvent onBroken2;
    [SerializeField]
    private UnityEvent princessGrabMoon;
    [SerializeField]
    private UnityEvent moonScale;

    private GenericInteractable genericInteractable;

    public void Cut(GenericInteractable interactable)
    {
        genericInteractable = interactable;
        StartCoroutine(CutEnum());
    }

    IEnumerator CutEnum()
    {
        genericInteractable.CanInteract = false;

        // The first cut uses entry 0, so the list needs at least as many entries as cuts can be
        // made.
        onInteractEvents[currentNumberOfCuts]?.Invoke();

        currentNumberOfCuts++;

        CheckIfDestroted();
        yield return new WaitForSeconds(timeBetweenCuts);
        // Once broken, interaction stays off for good.
        if (!broken)
        {
            genericInteractable.CanInteract = true;
        }

    }

    void CheckIfDestroted()
    {
        // Equality plus the broken flag make the chain break exactly once, on the cut that reaches
        // the target.
        if (currentNumberOfCuts == cutsNeededToDestroy && !broken)
        {
            BreakChain();
        }
    }

    void BreakChain()
    {
        StartCoroutine(BrokenSequence());

        broken = true;
    }

    /// <summary>
    /// Fires four events with the three configured delays between them; with the defaults they land
    /// at 0, 0.25, 0.5 and 0.75 seconds.
    /// </summary>
    IEnumerator BrokenSequence()
    {
        onBroken1.Invoke();

        yield return new WaitForSeconds(delayBetween1and2);

        onBroken2.Invoke();

        yield return new WaitForSeconds(delayBetween2AndPrincessGrab);

        princessGrabMoon.Invoke();

        yield return new WaitForSeconds(delayBetweenGrabAndMoonscale);

        moonScale.Invoke();

        yield return null;
    }

    IEnumerator ChildLogic()
    {
        yield return new WaitForSeconds(7.15f);

        ChildMoonToPrincessHand();

        yield return new WaitForSeconds(9.35f);

        UnchildMoonFromPrincessHand();

        yield return null;
    }

    public void ChildMoonToPrincessHand()
    {
        moon.transform.parent = princessHand.transform;
    }
    public void UnchildMoonFromPrincessHand()
    {
        moon.transform.parent = null;
        disabledInvertedSphere.SetActive(true);
    }
}
