/*
 * Fills a TMP_Dropdown with every Localization.Languages name on the first enable. Each enable
 * then selects the stored language and applies it. Dropdown positions and stored values differ by
 * a fixed offset of 2, which is subtracted when showing and added when storing.
 */
using UnityEngine;
using TMPro;
using System.Linq;
using System;

public class SettingsUI_LanguageDropdown : MonoBehaviour
{
    private TMP_Dropdown dropdown;
    public LocalizedText selected;
    private const int ELEMENT_OFFSET = 2;//Languages starts at English = 2

    private void Awake()
    {
        dropdown = GetComponent<TMP_Dropdown>();
        if (dropdown == null)
        {
            Debug.LogError("no dropdown attached to " + name);
            // The component disables itself when no dropdown is found, so OnEnable does not run
            // against a null field.
            this.enabled = false;
            return;
        }
    }


    private bool initialized;
    private void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }
        // Dropdown index equals the enum value minus 2, because the enum starts at English = 2.
        dropdown.SetValueWithoutNotify(GameSettings.LanguageIndex - ELEMENT_OFFSET);
        // Applying the language on every enable keeps Localization in step with the stored setting
        // even if nothing was picked.
        Localization.SetLanguage((Localization.Languages)GameSettings.LanguageIndex);//triggers a load
    }

    private void Initialize()
    {
        dropdown.ClearOptions();
        // The option names come from the enum in declaration order, and the list is only built
        // once because initialized stays true.
        dropdown.AddOptions(Enum.GetNames(typeof(Localization.Languages)).ToList());
        initialized = true;
    }

    public void OnLanguageSelect(int index)
    {
        // For example, item 1 is stored as language value 3. This also applies the language right
        // away, but the choice is only written to storage by SaveSettings.
        GameSettings.SetLanguage((Localization.Languages)index + ELEMENT_OFFSET);
    }
}
