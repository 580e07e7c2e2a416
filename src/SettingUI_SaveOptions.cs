using UnityEngine;

public class SettingUI_SaveOptions : MonoBehaviour
{
    /// <summary>
    /// Basic Method for saving options - subscribed method with UnityEvent in Inspector
    /// </summary>
    public void SaveData()
    {
        GameSettings.SaveSettings();
        // Logs the string stored under "OptionsDataKey".
        Debug.Log(PlayerPrefs.GetString("OptionsDataKey"));
    }

}
