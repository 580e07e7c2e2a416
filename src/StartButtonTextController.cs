/*
 * Switches the start button between continue and new-game text, depending on whether SaveManager
 * reports a save, and fires the matching event each time. Start waits for the localized text to
 * initialize before the first pass. After that, Update reruns UpdateText only when the save state
 * changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class StartButtonTextController : MonoBehaviour
{
    [SerializeField]
    private LocalizedText localizedText;
    [SerializeField]
    private UnityEvent onButtonNewGame;
    [SerializeField]
    private UnityEvent onButtonContinue;
    
    private bool lastHasSave;
    private bool isInitialized = false;
    private IEnumerator Start()
    {
        // Until this first pass sets isInitialized, Update stays idle.
        yield return new WaitUntil(() => localizedText.isInitialized);
        UpdateText();
        isInitialized = true;
    }

    private void Update()
    {
        if (!isInitialized) return;
        
        if (lastHasSave != SaveManager.HasSave())
            UpdateText();
    }

    /// <summary>
    /// Updates the text on the start button.
    /// </summary>
    public void UpdateText()
    {
        if (SaveManager.HasSave())
        {
            localizedText.UpdateMyCode("[continue]");
            onButtonContinue?.Invoke_Safe();
        }
        else
        {
            localizedText.UpdateMyCode("[new_game]");
            onButtonNewGame?.Invoke_Safe();
        }
        
        localizedText.UpdateLocalizedText();
        // Stores the state just shown, so Update detects the next change.
        lastHasSave = SaveManager.HasSave();
    }
}
