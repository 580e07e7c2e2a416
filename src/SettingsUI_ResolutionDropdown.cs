/*
 * Maps dropdown positions onto GameSettings.Resolution_Options and shows a warning text while
 * Highest is chosen. On enable it selects the stored resolution without firing its event.
 * CheckText re-localizes the caption using its current text.
 */
using UnityEngine;
using TMPro;

public class SettingsUI_ResolutionDropdown : MonoBehaviour
{
    public LocalizedText warningText;
    public void SetResolution(int element)
    {
        // The option index is cast straight to the enum, so the options must be ordered Intended,
        // Higher, Highest. The returned task is not awaited.
        GameSettings.SetResolution((GameSettings.Resolution_Options)element);
        if (warningText != null)
        {
            if (element == HIGHEST)
            {
                warningText.gameObject.SetActive(true);
                warningText.UpdateLocalizedText();
            }
            else
            {
                warningText.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Equals the int value of Resolution_Options.Highest.
    /// </summary>
    private const int HIGHEST = 2;//located as the last element in the options
    
    private TMP_Dropdown dropdown;
    private string text;
    private bool checkText;

    public void CheckText()
    {
        if (dropdown == null) dropdown = GetComponent<TMP_Dropdown>();
        LocalizedText labelText = dropdown.captionText.GetComponent<LocalizedText>();
        if (labelText != null)
        {
            // The caption's current text becomes the LocalizedText code before the refresh.
            labelText.UpdateMyCode(dropdown.captionText.text);
            labelText.UpdateLocalizedText();
        }
    }

    private void OnEnable()
    {
        dropdown = GetComponent<TMP_Dropdown>();
        // Setting the value without notify keeps SetResolution from running on every enable.
        dropdown.SetValueWithoutNotify((int)GameSettings.CurrentResolution);
        if (warningText != null)
        {
            if (GameSettings.CurrentResolution == GameSettings.Resolution_Options.Highest)
            {
                warningText.gameObject.SetActive(true);
                warningText.UpdateLocalizedText();
            }
            else
            {
                warningText.gameObject.SetActive(false);
            }
        }
    }
}
