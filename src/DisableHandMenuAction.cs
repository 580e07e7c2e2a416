/*
 * Public hooks for scene events that retract, block or re-allow the hand menu and lock or unlock
 * the fire hand, forwarding each call to shared singleton controllers.
 */
using UnityEngine;

public class DisableHandMenuAction : MonoBehaviour
{
    public void Action_RetractMenuHand()
    {
        GrabsiumViewmodelController.Instance.RetractHandMenu();
    }

    public void Action_DisableHandMenu()
    {
        // The hand is retracted before canUseMenu is cleared, so a menu that is open when this
        // runs is put away rather than left out.
        GrabsiumViewmodelController.Instance.RetractHandMenu();
        PlayerData.instace.handMenuController.canUseMenu = false;
    }

    public void Action_EnableHandMenu()
    {
        // This only re-allows use; it does not open the menu.
        PlayerData.instace.handMenuController.canUseMenu = true;
    }

    public void Action_LockFireHandViewmodel()
    {
        HandMenuController.instance.LockFireHand();
    }

    public void Action_UnlockFireHandViewmode()
    {
        HandMenuController.instance.UnlockFireHand();
    }
}
