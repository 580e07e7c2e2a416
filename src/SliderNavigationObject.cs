/*
 * Wraps a UI Slider so it can be adjusted with a stick while SettingsNavigation has it focused.
 * While focused, HandleFocusedInput gets the raw navigation vector each frame and steps the value
 * left or right, once on press and then repeatedly after a delay while held. Every change to
 * slider.value, whether from here, from SetValue or from pointer input, goes through the slider's
 * own event to refresh the label and raise onValueChanged.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Slider navigation object that allows horizontal adjustment when focused.
/// </summary>
public class SliderNavigationObject : SettingsNavigationObject
{
    [Header("Slider Settings")]
    public Slider slider;
    public TextMeshProUGUI valueLabel;

    [Header("Navigation Settings")]
    [Tooltip("How much the value changes per step.")]
    public float stepSize = 0.01f;
    
    [Tooltip("How long to wait before repeating when holding (seconds).")]
    public float initialRepeatDelay = 0.2f;
    
    [Tooltip("How often steps repeat while holding (seconds).")]
    public float repeatRate = 0.03f;
    
    /// <summary>
    /// Raised for every slider change once Start has wired the listener, not only for controller
    /// steps.
    /// </summary>
    public UnityEvent<float> onValueChanged;
    
    private float holdTimer = 0f;
    private bool isHolding = false;
    private bool initialStepDone = false;

    [Header("Value Display")]
    public System.String valueFormat = "F1";
    public System.String valueSuffix = "";
    public bool showValueAsPercentage = false;
    public bool showValueAsInteger = false;
    
    private void Awake()
    {
        // Auto-assign components if not set
        if (slider == null)
        {
            slider = GetComponent<Slider>();
        }
        
        if (valueLabel == null)
        {
            valueLabel = GetComponentInChildren<TextMeshProUGUI>();
        }
    }
    
    private void Start()
    {
        if (slider != null)
        {
            UpdateValueDisplay();
            // The label is filled before the listener is added, so it shows the starting value;
            // changes made before Start do not update it.
            slider.onValueChanged.AddListener(OnSliderValueChanged);
        }
    }
    
    public override void OnConfirm()
    {
        // Enter focus mode to enable horizontal adjustment
        if (WantsFocus())
        {
            // SettingsNavigation enters focus itself for objects that want it, so this path serves
            // other callers of OnConfirm.
            SettingsNavigation.Instance.EnterFocusMode(this);
        }
    }
    
    public override bool WantsFocus()
    {
        return slider != null;
    }
    
    public override void HandleFocusedInput(Vector2 navigationInput, bool selectPressed)
    {
        if (slider == null) return;
        
        // Only horizontal input counts; vertical input while focused behaves like no input.
        if (Mathf.Abs(navigationInput.x) > 0.1f)
        {
            float direction = Mathf.Sign(navigationInput.x);
            
            // First press - immediate step
            if (!isHolding)
            {
                ApplyStep(direction);
                isHolding = true;
                initialStepDone = true;
                holdTimer = 0f;
            }
            // Holding - check if we should repeat
            else
            {
                // Unscaled time keeps the repeat running while timeScale pauses the game.
                holdTimer += Time.unscaledDeltaTime;
                
                // After initial delay, start repeating
                if (holdTimer >= initialRepeatDelay && initialStepDone)
                {
                    // With delay 0.2 and rate 0.03, the second step comes after 0.2 s. The timer
                    // then restarts at 0.17, so further steps follow every 0.03 s, at most one per
                    // frame.
                    ApplyStep(direction);
                    
                    // Reset for next repeat
                    holdTimer = initialRepeatDelay - repeatRate; // Start countdown to next repeat
                }
                // If we haven't done the initial step yet (rare edge case)
                else if (!initialStepDone)
                {
                    ApplyStep(direction);
                    initialStepDone = true;
                }
            }
        }
        else
        {
            // Reset when not pressing
            isHolding = false;
            // Releasing the stick resets the hold so the next press steps immediately.
            initialStepDone = false;
            holdTimer = 0f;
            
            // Exit focus on select press
            if (selectPressed)
            {
                // Select with the stick at rest leaves focus through the base OnBack.
                OnBack();
            }
        }
    }
    
    private void ApplyStep(float direction)
    {
        // Assigning slider.value raises the slider's event, which updates the label and raises
        // onValueChanged. For example, 0.995 plus 0.01 with a maximum of 1 becomes 1.
        float newValue = Mathf.Clamp(slider.value + (direction * stepSize), slider.minValue, slider.maxValue);
        slider.value = newValue;
    }
    
    private void OnSliderValueChanged(float value)
    {
        UpdateValueDisplay();
        onValueChanged?.Invoke(value);
    }
    
    private void UpdateValueDisplay()
    {
        if (valueLabel == null || slider == null) return;
        
        float value = slider.value;
        string displayText;
        
        if (showValueAsPercentage)
        {
            // Shows the position within the range, so min 0, max 2 and value 0.5 display as 25%.
            float percentage = Mathf.InverseLerp(slider.minValue, slider.maxValue, value) * 100f;
            displayText = percentage.ToString("F0") + "%";
        }
        else if (showValueAsInteger)
        {
            displayText = Mathf.RoundToInt(value).ToString();
        }
        else
        {
            displayText = value.ToString(valueFormat);
        }
        
        valueLabel.text = displayText + valueSuffix;
    }
    
    /// <summary>
    /// Set the slider value programmatically
    /// </summary>
    public void SetValue(float value)
    {
        if (slider != null)
        {
            slider.value = value;
        }
    }
    
    /// <summary>
    /// Set the slider range programmatically
    /// </summary>
    public void SetValueRange(float min, float max)
    {
        if (slider != null)
        {
            slider.minValue = min;
            slider.maxValue = max;
            // Reclamps the current value to the new range, so a value of 8 with a new range of 0
            // to 5 becomes 5.
            slider.value = Mathf.Clamp(slider.value, min, max);
        }
    }
    
    /// <summary>
    /// Get the current slider value
    /// </summary>
    public float GetValue()
    {
        return slider != null ? slider.value : 0f;
    }
    
    /// <summary>
    /// Get the normalized value (0-1) based on min/max range
    /// </summary>
    public float GetNormalizedValue()
    {
        return slider != null ? Mathf.InverseLerp(slider.minValue, slider.maxValue, slider.value) : 0f;
    }
}
