/*
 * Trigger volume that, while the Player-tagged object stays inside, queues an action viewmodel on
 * GrabsiumViewmodelController and raises the action-animation loop flags for the chosen hands.
 * Entering only marks the player as inside; equipping happens in OnTriggerStay, optionally only
 * while the camera faces the object horizontally. Leaving the volume or disabling the component
 * clears the loop flags and the inside and equipped state, so the next entry equips again.
 */
using UnityEngine;

/// <summary>
/// This script goes on the trigger to activate the action
/// </summary>
public class ActionAnimationTrigger : MonoBehaviour
{
    public Viewmodel ActionViewmodel = Viewmodel.AAV_Balance; //Make sure that the viewmodelIndex in the script is the same as this select
    
    [Viewmodel(ViewmodelCategory.AnimationViewmodel, ViewmodelCategory.ActionAnimationViewmodel)]
    public int viewmodelIndex = -1;
    public HandType HandType;

    public bool useBothHandTypes = true;

    public bool useLookDotProduct;
    
    private bool isIn;
    private bool hasEquipped;

    private void Awake()
    {
        // A -1 index means none was set, so the index is looked up from the ActionViewmodel enum.
        // If that also returns -1, the component disables itself.
        if (viewmodelIndex == -1)
        {
            Debug.LogWarning("Update GetType to use viewmodel index instead. If its a prefab update that too");
           
            viewmodelIndex = ViewmodelIndex.FindIndex(ActionViewmodel);

            if (viewmodelIndex == -1)
            {
                enabled = false; // Disable the script if no valid index is found
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (IsPlayer(other))
        {
            isIn = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!IsPlayer(other) || !isIn) return;

        
        // Looking away un-equips, so turning back toward the object queues the viewmodel again on
        // a later stay call.
        if (useLookDotProduct && !ValidDotProduct())
        {
            hasEquipped = false;
            SetActionAnimLoop(false);
            return;
        }
    

        if (!hasEquipped)
        {
            // With the hand menu shown and the crouch viewmodel selected, the menu is retracted
            // first and hasEquipped stays false. Equipping is then retried on the next stay call.
            if (GrabsiumViewmodelController.Instance.HasHandMenuViewmodel() && viewmodelIndex == ViewmodelIndex.GetViewmodelConstant(Viewmodel.SWIM_Crouch))
            {
                GrabsiumViewmodelController.Instance.RetractHandMenu();
                return;
            }

            hasEquipped = true;
            SetActionAnimLoop(true);
            GrabsiumViewmodelController.Instance.AddViewmodelToQueue(OldViewmodelOverrider(viewmodelIndex), HandType, 0, true, false, false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!IsPlayer(other)) return;

        SetActionAnimLoop(false);
        ResetState();
    }

    private void OnDisable()
    {
        if (isIn)
        {
            SetActionAnimLoop(false);
            ResetState();
        }
    }
    
    private bool IsPlayer(Collider other) => other.gameObject.CompareTag("Player");

    private void SetActionAnimLoop(bool state)
    {
        // With useBothHandTypes set, both hand flags change whatever HandType is.
        if (HandType == HandType.Right || useBothHandTypes)
            GrabsiumViewmodelController.Instance.input.actionAnimLoopRight = state;
        if (HandType == HandType.Left || useBothHandTypes)
            GrabsiumViewmodelController.Instance.input.actionAnimLoopLeft = state;
    }

    private void ResetState()
    {
        isIn = false;
        hasEquipped = false;
    }

    private bool ValidDotProduct()
    {
        var cameraForward = PlayerData.instace.playerCameraTransform.forward;
        var directionToObject = transform.position - PlayerData.instace.playerCameraTransform.position;
        Vector3 cameraForwardFlat = new Vector3(cameraForward.x, 0, cameraForward.z).normalized;
        Vector3 directionToObjFlat = new Vector3(directionToObject.x, 0, directionToObject.z).normalized;

        // Both vectors are flattened and normalised, so 0.4 means within about 66 degrees of the
        // camera's horizontal forward. An object straight above or below gives a zero vector and
        // fails.
        if (Vector3.Dot(cameraForwardFlat, directionToObjFlat) > 0.4f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any index other than 90 passes through unchanged.
    /// </summary>
    private int OldViewmodelOverrider(int input)
    {
        if (input == 90) // Old rope climbing
            input = 93;

        return input;
    }

}
