/*
 * A pickup that, when interacted with, queues an item viewmodel on the interacting hand through
 * GrabsiumViewmodelController, fires OnPickup, plays an optional sound, and then destroys or hides
 * itself. Awake resolves the item's index from the legacy itemType enum when itemIndex is unset.
 * Start can overwrite the inherited interact settings so the left-hand reach viewmodel is used.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class GenericItemPickup : Interactable
{
    [Header("Item settings")]
    [Tooltip("Automatically sets up interact viewmodel. Better to keep this on")]
    [SerializeField]
    private bool autoSetup = true;

    [Tooltip("Keycode needs to be matching to be able to interact")] [SerializeField] [ShowIf("hasKeycode")]
    private int keycode;

    [Viewmodel(new[]
    {
        ViewmodelCategory.UsableItemInteractViewmodel,
        ViewmodelCategory.ReusableItemInteractViewmodel,
        ViewmodelCategory.FreeUseItemViewmodel,
        ViewmodelCategory.FreeUseItemHoldViewmodel
    }), SerializeField]
    private int itemIndex = -1;

    /// <summary>
    /// Not assigned anywhere in this class, so ShowIf keeps keycode visible.
    /// </summary>
    private bool hasKeycode = true;
    [Tooltip("Item that will be equipped")]
    [EnumPrefixFilter("UIIV_", "RIIV_", "FUIV_", "FUIHV_")]
    [SerializeField, ReadOnly, InfoBox("This option is disabled beacuse its the old system. It is kept for now to make old unnasigned viewmodels still work")]
    private Viewmodel itemType;

    [SerializeField]
    private bool destroySelf = true;

    [SerializeField]
    private bool hideSelf;
    public UnityEvent OnPickup;

    [Header("Sound")]
    [SerializeField]
    private AudioClip pickupSound;

    [SerializeField]
    private float soundVolume = 1f;
    public override void Awake()
    {
        base.Awake();
        if (itemIndex == -1)
        {
            Debug.LogWarning("Update GetType to use viewmodel index instead. If its a prefab update that too");
            itemIndex = ViewmodelIndex.FindIndex(itemType);
            if (itemIndex == -1)
            {
                this.enabled = false;
            }
        }
    }

    private void Start()
    {
        if (autoSetup)
        {
            // This also sets the hand that Interact later queues the item on.
            interactHand = HandType.Left;
            InteractViewmodel = Viewmodel.CIV_LeftHandReach;
            viewmodelIndex = ViewmodelIndex.GetViewmodelConstant(Viewmodel.CIV_LeftHandReach);
        }
    }

    public override void Interact()
    {
        base.Interact();
        // The three false flags request no highest-priority check, no duplicate while already
        // held, and no forced add.
        GrabsiumViewmodelController.Instance.AddViewmodelToQueue(itemIndex, interactHand, keycode, false, false, false);
        OnPickup?.Invoke();

        if (pickupSound != null)
        {
            SoundManager.Instance.PlayAudioOnLocation(pickupSound, transform.position, soundVolume);
        }

        // destroySelf takes precedence; hideSelf is only considered when destroySelf is off, and
        // destroySelf defaults to true.
        if (destroySelf)
        {
            Destroy(gameObject);
        }
        else if (hideSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
