using System.Linq;
using UnityEngine;

/// <summary>
/// Scene singleton that turns looking and clicking into interactions. Each frame it casts a ray
/// from the main camera: the Interactable it hits (if it and the player can interact) is outlined,
/// handed to the viewmodel controller and its hand viewmodel queued (DCIV_Grab, which plays the
/// locked interaction, while the player holds no hand with its key); looking away undoes that. The
/// Interact action sends the click and the hold to the hands, whose action frames call Interact.
/// TriggerAttack hits the Attackable in front of the camera (the axe's action frame).
/// </summary>
public class InteractController : MonoBehaviour
{
    public static InteractController Instance;

    public Material outlineMaterial;

    [SerializeField] private float interactRange = 3f;
    [SerializeField] private LayerMask interactLayers = ~0;

    private Interactable hoveredInteractable;
    private ViewmodelCollection hoveredViewmodel;
    private ViewmodelCollection queuedViewmodel;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogError("MORE THAN ONE InteractController IN THE SCENE", this);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// The given materials with outlineMaterial added as the last slot, once.
    /// </summary>
    public Material[] GetOutlineMat(Material[] materials)
    {
        if (materials.Contains(outlineMaterial)) return materials;
        return materials.Append(outlineMaterial).ToArray();
    }

    public void TriggerAttack()
    {
        if (RaycastFromCamera(out RaycastHit hit))
        {
            Attackable attackable = hit.collider.GetComponent<Attackable>();
            if (attackable != null)
            {
                attackable.Attack();
            }
        }
    }

    private void Update()
    {
        Interactable lookedAt = PlayerData.instace.canInteract ? FindLookedAtInteractable() : null;

        // Compared by reference, so a hovered object that was destroyed is also let go.
        if (!ReferenceEquals(lookedAt, hoveredInteractable))
        {
            StopHover();
            if (lookedAt != null)
            {
                StartHover(lookedAt);
            }
        }
        PlayerData.instace.lookingAtInteractable = hoveredInteractable != null;

        var interact = InputManager.Instance.Input.Player.Interact;
        if (interact.WasPressedThisFrame() && PlayerData.instace.canInteract)
        {
            GrabsiumViewmodelController.Instance.InputHoldingStart();
            GrabsiumViewmodelController.Instance.InputInteract();
        }
        if (interact.WasReleasedThisFrame())
        {
            GrabsiumViewmodelController.Instance.InputHoldingStop();
        }
    }

    private Interactable FindLookedAtInteractable()
    {
        if (!RaycastFromCamera(out RaycastHit hit))
            return null;

        Interactable interactable = hit.collider.GetComponent<Interactable>();
        if (interactable == null || !interactable.CanInteract)
            return null;

        return interactable;
    }

    private bool RaycastFromCamera(out RaycastHit hit)
    {
        Transform cameraTransform = Camera.main.transform;
        return Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, interactRange, interactLayers);
    }

    private void StartHover(Interactable interactable)
    {
        hoveredInteractable = interactable;
        hoveredViewmodel = ViewmodelIndex.GetViewmodel(interactable.GetViewmodel());

        interactable.ActivateOutline();

        GrabsiumViewmodelController controller = GrabsiumViewmodelController.Instance;
        int keyNum = interactable.GetKeyNum();
        int queued = keyNum != 0 && !controller.HasKeyNum(keyNum) ? ViewmodelIndex.GetViewmodelConstant(Viewmodel.DCIV_Grab) : interactable.GetViewmodel();
        queuedViewmodel = ViewmodelIndex.GetViewmodel(queued);
        controller.AssignInteractable(interactable);
        controller.SetKeyNum(keyNum);
        // The axe, the fire hand and the stigmata are picked from the hand menu while the player lacks them.
        bool menuTool = queued == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe) || queued == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_FireHand) || queued == ViewmodelIndex.GetViewmodelConstant(Viewmodel.AV_Stigmata);
        if (!menuTool || controller.HasViewmodel(queued))
        {
            controller.AddViewmodelToQueue(queued, interactable.interactHand);
        }
        controller.InputViewmodelAdd(hoveredViewmodel);
        controller.InputHover(true);
    }

    /// <summary>
    /// The hand viewmodel already showing sees isHovering go false and unreaches by itself; one
    /// still waiting in the queue is taken out.
    /// </summary>
    private void StopHover()
    {
        if (ReferenceEquals(hoveredInteractable, null))
            return;

        if (hoveredInteractable != null)
        {
            hoveredInteractable.ResetOutline();
        }

        GrabsiumViewmodelController controller = GrabsiumViewmodelController.Instance;
        controller.InputHover(false);
        controller.InputViewmodelRemove(hoveredViewmodel);
        controller.RemoveViewmodelFromQueue(queuedViewmodel);

        hoveredInteractable = null;
        hoveredViewmodel = null;
        queuedViewmodel = null;
    }
}
