/*
 * Forwards an enable or disable request for its configured option type to the hand menu
 * controller.
 */
using UnityEngine;

public class HandMenuOptionAction : MonoBehaviour
{
    public void SetMenuOptionState(bool isEnabled)
    {
        PlayerData.instace.handMenuController.SetMenuOptionState(handMenuOption, isEnabled);
    }

    public HandMenuOptionType handMenuOption;
}
