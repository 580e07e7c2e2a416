using UnityEngine;

/// <summary>
/// The projector's slide holder: each interaction inserts the next slide. The projector turns
/// CanInteract off once every slide is in.
/// </summary>
public class SlideHolderInteractable : Interactable
{
    [SerializeField] private ProjectorController projectorController;

    public override void Interact()
    {
        base.Interact();
        projectorController.InsertNextSlideIntoProjector();
    }
}
