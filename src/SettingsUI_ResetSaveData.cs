/*
 * Guards save deletion behind a confirmation step. The reset button reveals Yes and No buttons
 * with a warning and blocks its own clicks. Yes deletes the save, and either answer hides the
 * prompt and makes the button clickable again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_ResetSaveData : MonoBehaviour
{
    public GameObject YesButton;
    public GameObject NoButton;
    public LocalizedText YesText;
    public LocalizedText NoText;
    public Image ResetButton;
    public LocalizedText warningText;

    private bool isInitialized;

    private void OnEnable()
    {
        InitializeButtons();
    }

    public void InitializeButtons()
    {
        // The reset runs once for this component's lifetime, so later enables keep whatever
        // visibility the prompt had.
        if (isInitialized) return;
        if (YesButton != null) YesButton.gameObject.SetActive(false);
        if (NoButton != null) NoButton.gameObject.SetActive(false);
        if (warningText != null)
        {
            warningText.gameObject.SetActive(false);
        }
        if (ResetButton != null)
        {
            ResetButton.raycastTarget = true;
        }
        isInitialized = true;
    }

    public void OnClick()
    {
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        warningText.gameObject.SetActive(true);

        // The texts are refreshed after activation so that they show the current language.
        YesText.UpdateLocalizedText();
        NoText.UpdateLocalizedText();
        warningText.UpdateLocalizedText();
        // Turning off raycasts stops the reset button from receiving further clicks while the
        // prompt is open.
        ResetButton.raycastTarget = false;
    }

    public void PressedYes()
    {
        SaveManager.DeleteSave();
        HideYesAndNo();
    }
    public void PressedNo()
    {
        HideYesAndNo();
    }

    public void HideYesAndNo()
    {
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        warningText.gameObject.SetActive(false);
        ResetButton.raycastTarget = true;
    }
}
