/*
 * Forwards add and remove requests for a viewmodel index to GrabsiumViewmodelController.Instance.
 * The parameterless overloads use the serialized index. If that index is left at -1, Awake looks
 * it up from the Viewmodel reference with ViewmodelIndex.FindIndex and disables the component when
 * the lookup also returns -1.
 */
using NaughtyAttributes;
using UnityEngine;

public class GenericAddRemoveViewmodel : MonoBehaviour
{
    [SerializeField, InfoBox("Handtype is only relevant when adding a viewmodel")] private HandType handType;
    [SerializeField] private Viewmodel viewmodelToAddRemove;
    [SerializeField, Viewmodel] private int viewmodelIndexToAddRemove = -1;

    private void Awake()
    {
        if (viewmodelIndexToAddRemove == -1)
        {
            Debug.LogWarning("Update GetType to use viewmodel index instead. If its a prefab update that too");
            viewmodelIndexToAddRemove = ViewmodelIndex.FindIndex(viewmodelToAddRemove);
            if (viewmodelIndexToAddRemove == -1)
            {
                enabled = false;
            }
        }
    }

    public void RemoveViewmodel()
    {
        GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(viewmodelIndexToAddRemove, true);
    }
    /// <summary>
    /// The overloads that take an argument resolve the index at call time and ignore both
    /// serialized viewmodel fields.
    /// </summary>
    public void RemoveViewmodel(Viewmodel viewmodelToAddRemove)
    {
        GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(ViewmodelIndex.FindIndex(viewmodelToAddRemove), true);
    }
    public void AddViewmodel()
    {
        // handType is read only when adding, as the InfoBox says, and the other arguments are
        // fixed at 0 and false.
        GrabsiumViewmodelController.Instance.AddViewmodelToQueue(viewmodelIndexToAddRemove, handType, 0, false, false, false);
    }
    public void AddViewmodel(Viewmodel viewmodelToAddRemove)
    {
        GrabsiumViewmodelController.Instance.AddViewmodelToQueue(ViewmodelIndex.FindIndex(viewmodelToAddRemove), handType, 0, false, false, false);
    }
}
