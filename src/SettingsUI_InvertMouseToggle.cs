using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_InvertMouseToggle : MonoBehaviour
{
    private void OnEnable()
    {
        Toggle me = GetComponent<Toggle>();
        // Set without notifying, so enabling the menu does not write the setting back.
        me.SetIsOnWithoutNotify(GameSettings.InvertY);
    }

    public void Set(bool tf)
    {
        if (tf)
        {
            GameSettings.InvertMouse();
        }
        else
        {
            GameSettings.NormalMouse();
        }
    }
}
