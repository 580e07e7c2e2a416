/*
 * Forwards inspector-configured settings to GrabsiumViewmodelController.Instance, asking it to
 * queue a viewmodel for one hand or to remove it again. Awake resolves the viewmodel's integer
 * index once, falling back to the legacy Viewmodel enum field when the index is still -1. The
 * assign and remove calls then pass that index on. Every public entry point first checks the
 * controller singleton and logs an error instead of calling it when it is missing, so these
 * methods can be wired to UnityEvents without extra null checks. The two index-based removal
 * methods do nothing unless enableRemoval is set.
 */
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// Inspector attribute that only stores the prefixes given to its constructor; nothing in this
/// class applies them.
/// </summary>
public class EnumPrefixFilterAttribute : PropertyAttribute
{
    public string[] Prefixes { get; }

    /// <summary>
    /// Because of params, EnumPrefixFilter("A_", "B_") yields a two-element array, and no arguments
    /// yield an empty array.
    /// </summary>
    public EnumPrefixFilterAttribute(params string[] prefixes)
    {
        Prefixes = prefixes;
    }
}

public class GenericAssignViewmodel : MonoBehaviour
{
    [Header("Viewmodel Configuration")]
    [SerializeField, InfoBox("Select which viewmodel to assign when AssignViewmodel() is called")]
    private Viewmodel viewmodel;

    /// <summary>
    /// -1 means no index was set in the inspector; Awake then derives it from the enum field above.
    /// </summary>
    [SerializeField]
    [Viewmodel]
    private int viewmodelIndex = -1;

    [SerializeField, InfoBox("Which hand should this viewmodel be assigned to")]
    private HandType handType;

    [Header("Override Settings")]
    [SerializeField, InfoBox("If true, immediately replaces the current viewmodel without respecting priority queue"), Label("Force Add (Override Queue)")]
    private bool forceAdd = true;

    [Header("Priority Settings")]
    [SerializeField, InfoBox("If true, the viewmodel will only be added if it has the highest priority in the queue"), Label("Only Add If Highest Priority")]
    private bool onlyAddIfHighestPriority = false;

    [SerializeField, InfoBox("If true, allows adding the viewmodel even if it's already being held"), Label("Allow Duplicate In Hand")]
    private bool allowAddingEvenIfInHand = false;

    [Header("Optional Parameters")]
    [SerializeField, InfoBox("Optional keycode for items that require a specific key binding (0 = no keycode)"), MinValue(0), Label("Key Code")]
    private int keycode = 0;

    [Header("Removal Settings")]
    [SerializeField, InfoBox("If true, removes the viewmodel from queue/hand when RemoveViewmodel() is called"), Label("Enable Removal")]
    private bool enableRemoval = false;

    [SerializeField, ShowIf("enableRemoval"), InfoBox("If true, forces immediate removal even if viewmodel is currently active"), Label("Force Remove")]
    private bool forceRemove = false;

    private void Awake()
    {
        // If the enum lookup also returns -1, the component disables itself. Disabling stops
        // Unity's per-frame callbacks only; it does not block direct calls to the public methods
        // below.
        if (viewmodelIndex == -1)
        {
            Debug.LogWarning("Update GetType to use viewmodel index instead. If its a prefab update that too");
            viewmodelIndex = ViewmodelIndex.FindIndex(viewmodel);
            if (viewmodelIndex == -1)
            {
                this.enabled = false;
            }
        }
    }

    [Button("Assign Viewmodel Now", EButtonEnableMode.Playmode)]
    private void TestAssignViewmodel()
    {
        AssignViewmodel();
        Debug.Log($"Assigned {viewmodel} to {handType} hand");
    }

    [Button("Remove Viewmodel Now", EButtonEnableMode.Playmode), ShowIf("enableRemoval")]
    private void TestRemoveViewmodel()
    {
        RemoveViewmodel();
        Debug.Log($"Removed {viewmodel} from {handType} hand");
    }

    /// <summary>
    /// Keeps no record of what was queued, so calling this twice sends two identical requests. How
    /// the second one is handled depends on the flags passed, as the controller interprets them.
    /// </summary>
    public void AssignViewmodel()
    {
        if (GrabsiumViewmodelController.Instance == null)
        {
            Debug.LogError("GrabsiumViewmodelController instance not found!");
            return;
        }

        GrabsiumViewmodelController.Instance.AddViewmodelToQueue(
            index: viewmodelIndex,
            handType: handType,
            keycode: keycode,
            onlyAddIfHighestPrio: onlyAddIfHighestPriority,
            allowAddingEvenIfInhand: allowAddingEvenIfInHand,
            forceAdd: forceAdd
        );
    }

    /// <summary>
    /// Calls the controller to remove this viewmodel from queue/hand.
    /// </summary>
    public void RemoveViewmodel()
    {
        // Uses the serialized forceRemove flag. RemoveViewmodelWithForce is the same path with the
        // flag supplied by the caller.
        if (!enableRemoval)
        {
            Debug.LogWarning($"[{gameObject.name}] Removal is not enabled for this viewmodel. Enable 'Enable Removal' to use this function.");
            return;
        }

        if (GrabsiumViewmodelController.Instance == null)
        {
            Debug.LogError("GrabsiumViewmodelController instance not found!");
            return;
        }

        GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(viewmodelIndex, forceRemove);
        Debug.Log($"Removed viewmodel {viewmodel} (index: {viewmodelIndex}) from queue/hand. Force remove: {forceRemove}");
    }

    /// <summary>
    /// Calls the controller to remove this viewmodel by its index.
    /// </summary>
    /// <param name="forceRemoval">If true, forces immediate removal even if viewmodel is currently active</param>
    public void RemoveViewmodelWithForce(bool forceRemoval)
    {
        // The caller's flag replaces the forceRemove field, but the enableRemoval gate still
        // applies.
        if (!enableRemoval)
        {
            Debug.LogWarning($"[{gameObject.name}] Removal is not enabled for this viewmodel. Enable 'Enable Removal' to use this function.");
            return;
        }

        if (GrabsiumViewmodelController.Instance == null)
        {
            Debug.LogError("GrabsiumViewmodelController instance not found!");
            return;
        }

        GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(viewmodelIndex, forceRemoval);
        Debug.Log($"Removed viewmodel {viewmodel} (index: {viewmodelIndex}) from queue/hand. Force remove: {forceRemoval}");
    }

    /// <summary>
    /// Convenience function to clear the entire hand that this viewmodel is assigned to.
    /// </summary>
    public void ClearHand()
    {
        if (GrabsiumViewmodelController.Instance == null)
        {
            Debug.LogError("GrabsiumViewmodelController instance not found!");
            return;
        }

        var controller = GrabsiumViewmodelController.Instance;
        // Any handType other than Right maps to the left hand.
        GrabsiumViewmodel currentHandViewmodel = handType == HandType.Right ? controller.rightHand : controller.leftHand;

        if (currentHandViewmodel != null)
        {
            // Passes the held viewmodel's own viewmodel member, not this component's index, with
            // force set. It therefore clears whatever the hand currently holds, even if another
            // source assigned it, and it ignores enableRemoval.
            controller.RemoveViewmodelFromQueue(currentHandViewmodel.viewmodel, true);
            Debug.Log($"Cleared {handType} hand");
        }
        else
        {
            Debug.Log($"{handType} hand was already empty");
        }
    }

    /// <summary>
    /// Static function to clear any hand (useful for inspector calls by UnityEvents).
    /// </summary>
    /// <param name="hand">The hand to clear</param>
    public static void ClearHandStatic(HandType hand)
    {
        if (GrabsiumViewmodelController.Instance == null)
        {
            Debug.LogError("GrabsiumViewmodelController instance not found!");
            return;
        }

        var controller = GrabsiumViewmodelController.Instance;
        // Same lookup as ClearHand, but static so it needs no instance; unlike ClearHand, it logs
        // nothing when the hand is already empty.
        GrabsiumViewmodel currentHandViewmodel = hand == HandType.Right ? controller.rightHand : controller.leftHand;

        if (currentHandViewmodel != null)
        {
            controller.RemoveViewmodelFromQueue(currentHandViewmodel.viewmodel, true);
            Debug.Log($"Cleared {hand} hand");
        }
    }

    // Show current status in inspector
    [ShowNativeProperty]
    private bool IsControllerAvailable => GrabsiumViewmodelController.Instance != null;

    /// <summary>
    /// Runs in the editor when inspector values change; it only warns and leaves the values as they
    /// are.
    /// </summary>
    private void OnValidate()
    {
        // Auto-validate settings in editor
        if (forceAdd && onlyAddIfHighestPriority)
        {
            Debug.LogWarning($"[{gameObject.name}] Force Add overrides priority checking. 'Only Add If Highest Priority' will be ignored.");
        }

        if (enableRemoval && forceRemove)
        {
            Debug.LogWarning($"[{gameObject.name}] Force Remove enabled - will immediately remove viewmodel even if currently active.");
        }
    }
}
