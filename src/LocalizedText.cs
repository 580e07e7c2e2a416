using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using NaughtyAttributes;
using UnityEngine.UI;

/// <summary>
/// This will be attached to any gameobject with a textfield that needs to be localized.
/// 
/// Upon assignment, we will check if a localization with the given code already exists.
/// If it does exist, we'll reference the existing localization. If it does not exist, we will initialize a localiztion
///  for that field.
///
///Then, every localization will listen to the localization manager to check the current language and request updates.
///
///When the language changes , the localization manager will request to update all subscribed code so no stragglers are left out.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    /// <summary>
    /// The text typed into the field in the editor is this object's lookup code. It is read and
    /// then cleared in Initialize.
    /// </summary>
    TextMeshProUGUI textField;
    string my_code;
    Localization.Languages lastAssignedLangauge;
    [ShowNonSerializedField] bool initialized = false;
    bool lastDisplayWasAForcedFallback;

    bool startedInit = false;
    public bool repeatCheckInitialize = false;
    public bool isInitialized => initialized;

    int repeatInitChecker = 0;
    int repeatInitCd = 0;

    public RectTransform Root => textField.rectTransform;

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// With repeatCheckInitialize on, Initialize is retried every second frame until initialized.
    /// Checker 0 runs it and sets the cooldown to 2, checker 2 runs it again, and so on.
    /// </summary>
    private void Update()
    {
        if(!repeatCheckInitialize || initialized) { return; }

        if (repeatInitChecker >= repeatInitCd)
        {
            repeatInitCd = repeatInitChecker + 2;
            Initialize();
        }

        repeatInitChecker++;
    }

    private void Initialize()
    {
        if (TryGetComponent(out TextMeshProUGUI tmp))
        {
            textField = tmp;
            // The field is cleared right after reading so the raw code is never shown while
            // waiting. The code is lowercased and trimmed below to match the sheet's code column.
            // A repeated Initialize keeps the code it read the first time.
            if (!startedInit)
            {
                my_code = textField.text;
                textField.text = string.Empty;
            }
            startedInit = true;
            StartCoroutine(InitializeFont());

            // An empty code still gets its font, but no subscription and no text.
            if (!string.IsNullOrEmpty(my_code))
            {
                my_code = my_code.ToLower();
                my_code = my_code.Trim();
                //check current localization language
                // get localization text for current language
                //begin listening to localization changes

                Localization.Subscribe(this);
                StartCoroutine(InitializeText());
            }
        }
        else
        {
            Debug.LogError("could not find textmesh pro accociated with localization " + name);
            enabled = false; //disable this script if it is a dud
        }

    }

    /// <summary>
    /// Editor only. The Contains check stops the suffix from being appended on every validation.
    /// </summary>
    private void OnValidate()
    {
        string tag = "localized";
        if (!name.Contains(tag))
        {
            name += " ";
            name += tag;

        }
    }


    /// <summary>
    /// wait on sheets pulling, then wait for adressables to load
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitializeText()
    {
        // The do-while waits at least one frame even when parsing has already finished.
        do
        {
            yield return new WaitForEndOfFrame();
        } while (!Localization.TranslationsParsed);
        initialized = true;
        UpdateLocalizedText();

    }

    /// <summary>
    /// Wait on adressable load
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitializeFont()
    {
        do
        {
            yield return new WaitForEndOfFrame();
        } while (!Localization.FontsLoaded);
        UpdateFont(Localization.CurrentFont);

    }

    private void OnDestroy()
    {
        if(Localization.IsSubscribed(this))
        {
            Localization.Unsubscribe(this);
        }
    }

    /// <summary>
    /// Disabled fields leave the list so SetLanguage skips them. OnEnable catches up if the
    /// language changed in the meantime.
    /// </summary>
    private void OnDisable()
    {
        if (Localization.IsSubscribed(this))
        {
            Localization.Unsubscribe(this);
        }
    }

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(my_code) && !Localization.IsSubscribed(this))
        {
            Localization.Subscribe(this);
        }

        //if language was changed with this objec disabled, update it when the object is enabled
        if (lastAssignedLangauge != Localization.Language && initialized)
        {
            UpdateLocalizedText();
            UpdateFont(Localization.CurrentFont);
        }
    }


    /// <summary>
    /// Only stores the code, so call UpdateLocalizedText to show it. Unlike Initialize, this does
    /// not trim the code.
    /// </summary>
    public void UpdateMyCode(string new_code) //in case localized text has its code assigned at runtime;
    {
        my_code = new_code;
        my_code = my_code.ToLower();
    }

    public void UpdateLocalizedText() //called by manager in OnUpdateLanguage
    {
        // An earlier English fallback left the English font in place, so the current font is
        // restored before trying again.
        if(lastDisplayWasAForcedFallback)
        {
            UpdateFont(Localization.CurrentFont); //reset font to current font
            lastDisplayWasAForcedFallback= false;
        }


        textField.text = Localization.GetLocalizedTranslation(my_code, out bool success); //will provide a translation or a placeholder in the case of a missing word
        if (!success)
        {
            //fall back to english
            ForcedFallback();
        }

        textField.text = CleanupForSpecialCharacters(textField.text); //cleaning up " quotations characters being stored in a string
                                                                      //due to csv text encapsulation



        lastAssignedLangauge = Localization.Language; //mark the last time for updating the page

        // A placeholder still contains the code, so the lookup is retried after one second through
        // Invoke by method name. Renaming the method breaks this. A real translation that contains
        // its own code would also keep retrying.
        if (textField.text.Contains(my_code))
        {
            Invoke("UpdateLocalizedText", 1f);
            return;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(textField.rectTransform);
    }

    private void ForcedFallback()
    {
        if(string.IsNullOrEmpty(my_code) || !Localization.IsCodeValid(my_code)) { return; } //This could be the result of an editor class error; a code not in the sheet keeps its placeholder
        UpdateFont(Localization.GetFallbackFont());
        textField.text = Localization.GetFallbackTranslation(my_code);
        textField.text = CleanupForSpecialCharacters(textField.text); //cleaning up " quotations characters being stored in a string
                                                                      //due to csv text encapsulation
        lastDisplayWasAForcedFallback = true;
    }

    /// <summary>
    /// Removes CSV quoting: all leading and trailing quotes go, and doubled quotes become one.
    /// Example: "Hi, ""you"" there" becomes Hi, "you" there.
    /// </summary>
    string CleanupForSpecialCharacters(string text)
    {
        text=text.TrimStart('"');
        text=text.TrimEnd('"');
        text=text.Replace("\"\"", "\"");
        return text;
    }

    internal void UpdateFont(TMP_FontAsset newFont)
    {
        textField.font = newFont;
    }
}
