/*
 * Sets or restores the intensity of the Light on the player's point light object held by
 * PlayerData. When that object is missing, an error is logged instead.
 */
using UnityEngine;

public class PlayerLightChanger : MonoBehaviour
{
    public void ChangeIntensity(float intensity)
    {
        if(PlayerData.instace.playerPointLight != null)
        {
            PlayerData.instace.playerPointLight.GetComponent<Light>().intensity = intensity;
        }
        else
        {
            Debug.LogError("Playerdata doesn't contain the playerpointlight");
        }
    }

    public void ResetIntensity()
    {
        if (PlayerData.instace.playerPointLight != null)
        {
            // A negative stored default is treated as unset and logged, and the current intensity
            // is left in place.
            if (PlayerData.instace.DefaultLightIntensity >= 0)
            {
                PlayerData.instace.playerPointLight.GetComponent<Light>().intensity = PlayerData.instace.DefaultLightIntensity;
            }
            else
            {
                Debug.LogError("Playerdata didn't assign defaultlightintensity correctly");
            }
        }
        else
        {
            Debug.LogError("Playerdata doesn't contain the playerpointlight");
        }
    }
}
