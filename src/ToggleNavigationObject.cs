using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Toggle navigation object that toggles on confirm without entering focus mode.
/// </summary>
public class ToggleNavigationObject : SettingsNavigationObject
{
    [Header("Toggle Settings")]
    public Toggle toggle;
    public UnityEvent<bool> onToggleChanged;
    
    private void Awake()
    {
        // Auto-assign toggle if not set
        if (toggle == null)
        {
            toggle = GetComponent<Toggle>();
        }
    }
    
    public override void OnConfirm()
    {
        // Toggle the toggle and trigger events
        if (toggle != null)
        {
            // Setting isOn also raises the Toggle's own onValueChanged. onToggleChanged fires only
            // from a controller confirm, not from clicks.
            toggle.isOn = !toggle.isOn;
            onToggleChanged?.Invoke(toggle.isOn);
        }
    }
    
    public override bool WantsFocus()
    {
        // Toggle doesn't want focus mode - it just toggles on confirm
        return false;
    }
}
