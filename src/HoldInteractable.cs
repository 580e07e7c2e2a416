/// <summary>
/// Runs a hold-style interaction. Interact clears the cancel flags, calls StartInteract, and only
/// then marks the hold as active. Every frame, Update calls OnUpdate unconditionally. While the
/// hold is active and not cancelled, it then calls HoldingInteractUpdate. Once the viewmodel
/// controller no longer has viewmodelIndex, it ends the hold through InternalCancelInteract, which
/// sets forceCancel and calls EndInteract.
/// </summary>
public abstract class HoldInteractable : Interactable
{
    public abstract void StartInteract();
    public abstract void HoldingInteractUpdate();
    protected abstract void EndInteract();

    private bool holding;
    private bool interactCancelled;
    public bool forceCancel;

    public override void Interact()
    {
        base.Interact();
        forceCancel = false;
        interactCancelled = false; //reset just incase
        StartInteract();
        holding = true;
    }

    void Update()
    {
        OnUpdate();
        if (!holding || interactCancelled)
        {
            return;
        }

        HoldingInteractUpdate();

        if (!GrabsiumViewmodelController.Instance.HasViewmodel(viewmodelIndex))
        {
            InternalCancelInteract();
        }
    }

    void Reset()
    {
        InteractViewmodel = Viewmodel.HIV_Grab;
    }

    protected virtual void OnUpdate()
    {

    }

    public void InternalCancelInteract()
    {
        interactCancelled = true;
        holding = false;
        forceCancel = true;
        EndInteract();
    }
}
