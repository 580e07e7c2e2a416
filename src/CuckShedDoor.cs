/*
 * Door interactable that fires the animator's ToggleDoor trigger on each interaction and then
 * stays non-interactable for interactCooldown seconds. It can start locked, and it can be switched
 * on or off together with its collider.
 */
using System.Collections;
using UnityEngine;

public class CuckShedDoor : Interactable
{
    [SerializeField] private Animator animator;

    [SerializeField] private float interactCooldown;

    [SerializeField] private bool startNonInteractable = true;


    private bool shouldOpen = true;
    private BoxCollider boxCollider;

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider>();

        if (startNonInteractable)
        {
            CanInteract = false;
        }
    }

    public override void Interact()
    {
        base.Interact();
        // The cooldown coroutine runs to its first yield immediately, so CanInteract is already
        // false before the door toggles.
        StartCoroutine(InteractCooldown());
        ToggleDoor();
    }

    private void ToggleDoor()
    {
        if (animator != null)
        {
            animator.SetTrigger("ToggleDoor");
            return;
        }
        Debug.LogError("CuckShedDoor is missing animator reference");
    }

    private IEnumerator InteractCooldown()
    {
        CanInteract = false;
        yield return new WaitForSeconds(interactCooldown);
        CanInteract = true;
    }

    public void ChangeDoorInteractable(bool isInteractable)
    {
        CanInteract = isInteractable;
        // boxCollider is assigned in Start, so this call relies on Start having run.
        boxCollider.enabled = isInteractable;
    }
}
