using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_ScreenshakeToggle : MonoBehaviour
{

    private void OnEnable()
    {
        Toggle me = GetComponent<Toggle>();
        // Assigning isOn directly fires onValueChanged on a change, and Set then stores the same
        // value back.
        me.isOn = GameSettings.ScreenShake;
    }

    public void Set(bool tf)
    {
        if (tf)
        {
            GameSettings.EnableScreenshake();
        }
        else
        {
            GameSettings.DisableScreenshake();
        }
    }
}
