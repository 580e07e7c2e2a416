/*
 * Sets the player's point light active or inactive to match the passed flag.
 */
using UnityEngine;

public class TogglePlayerLightAction : MonoBehaviour
{
    public void TogglePlayerLight(bool isactive)
    {
        PlayerData.instace.playerPointLight.SetActive(isactive);   
    }
}
