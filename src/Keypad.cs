/*
 * A code keypad. PressKey appends characters up to the shorter of the longest keycode and
 * maxDisplayLength, and UpdateDisplay redraws the text with dash padding. CheckCode compares the
 * input with each keycode for an exact match and colors the screen. A wrong code clears the input
 * at once, or, when autoCheckOnMaxLength is on, after wrongCodeDisplayTime while isWaitingForClear
 * blocks PressKey, ClearInput and DeleteLastDigit.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Keypad : MonoBehaviour
{
    [Header("Keypad Settings")]
    [SerializeField] private string[] keycodes = {"1963", "0000", "1234"};
    [SerializeField] private int maxDisplayLength = 4;
    [SerializeField] private bool autoCheckOnMaxLength = false;
    [SerializeField] private bool hideCharacters = false;
    /// <summary>
    /// Masks each entered character with this, e.g. "12" becomes "**" plus padding.
    /// </summary>
    [SerializeField, ShowIf("hideCharacters")] private char hiddenCharacter = '*';
    [SerializeField, ShowIf("autoCheckOnMaxLength")] private float wrongCodeDisplayTime = 2f;
    [SerializeField] private MeshRenderer screenMeshRenderer;
    
    [Header("Screen stuff")]
    [SerializeField] private Color correctColor = Color.green;
    [SerializeField] private Color defaultColor = Color.cyan;
    [SerializeField] private Color incorrectColor = Color.red;

    [Header("UI References")]
    [SerializeField] private TextMeshProUGUI displayText;
    
    [Header("Unity Events")]
    public UnityEvent OnUnlock;
    public UnityEvent OnWrongCode;
    public UnityEvent OnInputChanged;
    public UnityEvent OnWrongCodeDelay;
    public UnityEvent OnClearDisplay;
    
    private string currentInput = "";
    /// <summary>
    /// True only during ClearInputAfterDelay; all input methods return early while it is set.
    /// </summary>
    private bool isWaitingForClear = false;

    void Start()
    {
        // Initialize the display
        UpdateDisplay();
    }

    public void PressKey(string digit)
    {
        // Prevent input while waiting for clear
        if (isWaitingForClear)
            return;
            
        AddDigit(digit);
    }

    private void AddDigit(string digit)
    {
        // Calculate max keycode length
        int maxAllowedLength = GetMaxKeycodeLength();
        
        // Limit input to either max keycode length or maxDisplayLength
        if (currentInput.Length < maxAllowedLength && currentInput.Length < maxDisplayLength)
        {
            // Once the limit is reached, further presses are ignored rather than replacing
            // characters.
            currentInput += digit;
            UpdateDisplay();
            OnInputChanged?.Invoke();
            
            // Auto-check when reaching max display length and autoCheckOnMaxLength is enabled
            if (autoCheckOnMaxLength && currentInput.Length >= maxDisplayLength)
            {
                CheckCode();
            }
        }
    }

    public void ClearInput()
    {
        // Prevent clearing while waiting
        if (isWaitingForClear)
            return;
            
        currentInput = "";
        UpdateDisplay();
        OnInputChanged?.Invoke();
    }

    public void DeleteLastDigit()
    {
        // Prevent deletion while waiting
        if (isWaitingForClear)
            return;
            
        if (currentInput.Length > 0)
        {
            currentInput = currentInput.Substring(0, currentInput.Length - 1);
            UpdateDisplay();
            OnInputChanged?.Invoke();
        }
    }

    public void CheckCode()
    {
        bool isCorrect = false;

        // Check if current input matches any of the valid keycodes
        foreach (string keycode in keycodes)
        {
            // Exact, case-sensitive string comparison; a match with any entry unlocks.
            if (currentInput == keycode)
            {
                isCorrect = true;
                break;
            }
        }

        if (isCorrect)
        {
            Debug.Log($"Keypad unlocked with code: {currentInput}");
            OnUnlock?.Invoke();
            // A correct code leaves currentInput in place, so the display keeps showing it.
            screenMeshRenderer.material.color = correctColor;
        }
        else
        {
            Debug.Log($"Wrong code entered: {currentInput}");
            OnWrongCode?.Invoke();
            screenMeshRenderer.material.color = incorrectColor;
            
            // Handle wrong code behavior
            if (autoCheckOnMaxLength)
            {
                // Start coroutine to clear after delay
                StartCoroutine(ClearInputAfterDelay());
            }
            else
            {
                // Clear immediately when wrong code entered
                ClearInputImmediate();
            }
        }
    }
    
    private System.Collections.IEnumerator ClearInputAfterDelay()
    {
        isWaitingForClear = true;
        OnWrongCodeDelay?.Invoke(); // Invoke delay event instead of clear event
        
        yield return new WaitForSeconds(wrongCodeDisplayTime);
        
        ClearInputImmediate();
        isWaitingForClear = false;
    }
    
    private void ClearInputImmediate()
    {
        // Resets the screen color set by CheckCode before the input is emptied.
        screenMeshRenderer.material.color = defaultColor;
        
        // Immediate clear without delays
        currentInput = "";
        UpdateDisplay();
        OnInputChanged?.Invoke();
        OnClearDisplay?.Invoke();
    }

    private void UpdateDisplay()
    {
        if (displayText != null)
        {
            if (hideCharacters)
            {
                displayText.text = new string(hiddenCharacter, currentInput.Length);
            }
            else
            {
                displayText.text = currentInput;
            }

            // Pad with dashes to the length of the longest keycode
            int minKeycodeLength = GetMaxKeycodeLength();
            // Example: longest keycode 4 and input "12" display as "12--"; with no input, four
            // dashes.
            int remainingDashes = minKeycodeLength - currentInput.Length;
            if (remainingDashes > 0)
            {
                displayText.text += new string('-', remainingDashes);
            }
        }
    }
    
    private int GetMaxKeycodeLength()
    {
        // Starts at 0, so an empty keycodes array returns 0 and AddDigit accepts no input.
        int maxLength = 0;
        foreach (string keycode in keycodes)
        {
            if (keycode.Length > maxLength)
            {
                maxLength = keycode.Length;
            }
        }
        return maxLength;
    }

}
