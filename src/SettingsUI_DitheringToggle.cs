using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_DitheringToggle : MonoBehaviour
{
    private void OnEnable()
    {
        Toggle me = GetComponent<Toggle>();
        // Set without notifying, so opening the menu does not call Set and reload the texture.
        me.SetIsOnWithoutNotify(GameSettings.Dithering);
    }

    public void Set(bool tf)
    {
        if (tf)
        {
            // The task is not awaited, so the flag changes only after the texture load completes.
            GameSettings.ActivateBayer();
        }
        else
        {
            GameSettings.DeactivateBayer();
        }
    }
}
