using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base class for all settings UI elements that can be navigated with controller.
/// Handles selection, confirmation, and focus states.
/// </summary>
public abstract class SettingsNavigationObject : MonoBehaviour
{
    [Header("Visual Feedback")]
    public GameObject selectedHighlight;
    public GameObject focusedHighlight;
    
    /// <summary>
    /// Called when this element is confirmed via controller input
    /// </summary>
    public abstract void OnConfirm();
    
    /// <summary>
    /// Called when this element becomes the selected element
    /// </summary>
    public virtual void OnSelect()
    {
        if (selectedHighlight != null)
        {
            selectedHighlight.SetActive(true);
        }
    }
    
    /// <summary>
    /// Called when this element is no longer the selected element
    /// </summary>
    public virtual void OnDeselect()
    {
        if (selectedHighlight != null)
        {
            selectedHighlight.SetActive(false);
        }
    }
    
    /// <summary>
    /// Called when back button is pressed while this element is focused
    /// </summary>
    public virtual void OnBack()
    {
        // Default behavior: exit focus mode
        if (SettingsNavigation.Instance.IsFocused() && 
            SettingsNavigation.Instance.GetFocusedObject() == this)
        {
            SettingsNavigation.Instance.ExitFocusMode();
        }
    }
    
    /// <summary>
    /// Returns true if this element wants to enter focus mode when confirmed
    /// </summary>
    public virtual bool WantsFocus()
    {
        return false;
    }
    
    /// <summary>
    /// Called when focus mode is entered
    /// </summary>
    public virtual void OnEnterFocus()
    {
        // The highlights swap only when a focused highlight is assigned. Without one, the selected
        // highlight stays on.
        if (focusedHighlight != null)
        {
            focusedHighlight.SetActive(true);
            // Turn off selected highlight when focused
            if (selectedHighlight != null)
            {
                selectedHighlight.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Called when focus mode is exited
    /// </summary>
    public virtual void OnExitFocus()
    {
        // Mirrors OnEnterFocus: with no focused highlight assigned, neither highlight changes.
        if (focusedHighlight != null)
        {
            focusedHighlight.SetActive(false);
            // Turn on selected highlight when exiting focus (since we're back in navigation mode)
            if (selectedHighlight != null)
            {
                selectedHighlight.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Handle input when this element is focused (e.g., slider adjustment)
    /// Override this to implement custom focused behavior
    /// </summary>
    public virtual void HandleFocusedInput(Vector2 navigationInput, bool selectPressed)
    {
        // Default: exit focus on any navigation input or select press
        if (navigationInput.magnitude > 0.1f || selectPressed)
        {
            OnBack();
        }
    }
}
