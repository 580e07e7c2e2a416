/*
 * A crane button that registers itself with CraneController on start. When used, it starts the
 * shared button cooldown and then moves the crane in its configured direction.
 */
using System.Collections;
using UnityEngine;

public class CraneButtonInteractable : Interactable
{
    [SerializeField] private Vector3 buttonMoveDirection;

    [SerializeField] private float interactCooldown;

    private void Start()
    {
        // The cooldown lasts 0.1 s longer than a crane move, so a 2 s move gives 2.1 s.
        interactCooldown = CraneController.Instance.moveDuration + 0.1f;
        
        CraneController.Instance.craneButtonInteractables.Add(this);
    }

    public override void Interact()
    {
        base.Interact();
        
        CraneController.Instance.StartCooldownOnAllButtons();
        CraneController.Instance.MoveCraneButtonInteract(buttonMoveDirection);
    }

    public void StartButtonCooldown()
    {
        StartCoroutine(InteractCooldown());
    }

    /// <summary>
    /// Blocks interaction for interactCooldown seconds, then allows it again.
    /// </summary>
    IEnumerator InteractCooldown()
    {
        CanInteract = false;
        
        yield return new WaitForSeconds(interactCooldown);
        
        CanInteract = true;

        yield return null;
    }
}
