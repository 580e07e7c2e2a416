/*
 * Turns a settings-menu confirm into a simulated pointer click on the attached MenuButton plus a
 * UnityEvent, and never asks for focus, so confirm is its only action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonNavigationObject : SettingsNavigationObject
{
    [Header("Button Settings")]
    public MenuButton button;
    public UnityEvent onButtonClick;

    private void Awake()
    {
        if (button == null)
        {
            button = GetComponent<MenuButton>();
        }
    }

    public override void OnConfirm()
    {
        button?.OnPointerClick(new PointerEventData(EventSystem.current));
        onButtonClick?.Invoke();
    }

    public override bool WantsFocus()
    {
        return false;
    }
}
