/*
 * Lets menu navigation operate a TMP_Dropdown. Entering focus or confirming opens the list, and a
 * coroutine then waits a frame, finds the list's ScrollRect and highlights the option toggle at
 * selectedOptionIndex. While the list is open, vertical input moves that index with a repeat
 * delay, and select writes it to the dropdown and closes the list. Closing also asks
 * SettingsNavigation to leave focus mode, and isExpanded guards opening and closing against
 * repeats.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DropdownNavigationObject : SettingsNavigationObject
{
    [Header("Dropdown Reference")]
    public TMP_Dropdown dropdown;

    private bool isExpanded = false;
    private Toggle[] optionToggles;
    private int selectedOptionIndex = 0;
    /// <summary>
    /// Set just before SelectCurrentOption writes dropdown.value, so OnValueChanged can tell a
    /// navigation pick from any other change.
    /// </summary>
    private bool wasValueChangedByUser = false;
    /// <summary>
    /// Seconds to wait between repeated option moves while the stick stays held.
    /// </summary>
    public float cd = 1;

    /// <summary>
    /// Earliest unscaled time at which another option move is accepted.
    /// </summary>
    float time;

    private void Awake()
    {
        if (dropdown == null)
        {
            dropdown = GetComponent<TMP_Dropdown>();
        }


        // Keeps selectedOptionIndex in step with value changes not made through
        // SelectCurrentOption.
        dropdown.onValueChanged.AddListener(OnValueChanged);
        selectedOptionIndex = dropdown.value;
    }

    public override void OnConfirm()
    {
        if (dropdown == null)
        {
            return;
        }

        if (!isExpanded)
        {
            OpenDropdown();
        }
        else
        {
            SelectCurrentOption();
        }
    }

    public override bool WantsFocus()
    {
        return true;
    }

    public override void HandleFocusedInput(Vector2 navigationInput, bool selectPressed)
    {
        // Once the list has closed by any path, the next focused input hands control back through
        // OnBack.
        if (!isExpanded)
        {
            OnBack();
            return;
        }

        if (selectPressed)
        {
            SelectCurrentOption();
            return;
        }


        // Calculate dead zone
        float deadZone = 0.5f;
        // Resting in the dead zone resets the delay, so a fresh push moves at once, while holding
        // moves once per cd seconds. With cd = 1, pushing up at t = 0 moves, held input at t = 0.5
        // is ignored, and t = 1 moves again.
        if (Mathf.Abs(navigationInput.y) < deadZone)
        {
            time = Time.unscaledTime;
        }

        // Debounce: Prevent multiple inputs
        if (Time.unscaledTime < time)
        {
            return;
        }

        // Up steps to the previous option (lower index) and down steps to the next.
        if (navigationInput.y > deadZone)
        {
            NavigateDropdownOption(-1);
        }
        else if (navigationInput.y < -deadZone)
        {
            NavigateDropdownOption(1);
        }
    }

    public override void OnBack()
    {
        CloseDropdown();
        base.OnBack();

    }

    private void OpenDropdown()
    {
        if (isExpanded)
        {
            return;
        }

        dropdown.Show();
        isExpanded = true;
        selectedOptionIndex = dropdown.value;
        StartCoroutine(SetupDropdownNavigation());
    }

    private void CloseDropdown()
    {
        if (!isExpanded)
        {
            return;
        }

        isExpanded = false;
        dropdown.Hide();

        if (SettingsNavigation.Instance != null)
        {
            SettingsNavigation.Instance.ExitFocusMode();
        }
    }

    private void SelectCurrentOption()
    {
        if (!isExpanded || selectedOptionIndex < 0 || selectedOptionIndex >= dropdown.options.Count)
        {
            return;
        }

        wasValueChangedByUser = true;
        // If this assignment changes the value, the onValueChanged listener runs with the flag set
        // and closes the list, so the CloseDropdown below returns early.
        dropdown.value = selectedOptionIndex;
        CloseDropdown();
    }

    private void NavigateDropdownOption(int direction)
    {
        Debug.Log("Navigated " + direction);

        // Set before the isExpanded check, so even an ignored move restarts the delay.
        time = Time.unscaledTime + cd; // debounce


        if (!isExpanded)
        {
            return;
        }

        int newIndex = selectedOptionIndex + direction;
        // Clamped, not wrapped: with 3 options, index 2 plus 1 stays 2 and nothing is updated.
        newIndex = Mathf.Clamp(newIndex, 0, dropdown.options.Count - 1);

        if (newIndex != selectedOptionIndex)
        {
            selectedOptionIndex = newIndex;
            UpdateDropdownSelection();
        }

        Debug.Log("SelectedOptionIndex: " + selectedOptionIndex + " | new index " + newIndex);
    }

    private void UpdateDropdownSelection()
    {
        if (optionToggles == null || selectedOptionIndex < 0 || selectedOptionIndex >= optionToggles.Length)
        {
            return;
        }

        // Simulates pointer enter on the chosen toggle and makes it the EventSystem selection, and
        // pointer exit on the rest, so only one option looks highlighted.
        for (int i = 0; i < optionToggles.Length; i++)
        {
            if (optionToggles[i] != null)
            {
                Toggle toggle = optionToggles[i];

                if (i == selectedOptionIndex)
                {
                    // Highlight selected option
                    toggle.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(toggle.gameObject);
                }
                else
                {
                    // Remove highlight from others
                    toggle.OnPointerExit(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                }
            }
        }
    }

    private System.Collections.IEnumerator SetupDropdownNavigation()
    {
        yield return null; // Wait a frame for UI to populate

        // The open list's toggles become optionToggles in hierarchy order, and the index is
        // clamped to their count before the first highlight.
        ScrollRect scrollRect = FindDropdownScrollRect();
        if (scrollRect != null)
        {
            optionToggles = scrollRect.GetComponentsInChildren<Toggle>();

            if (optionToggles != null && optionToggles.Length > 0)
            {
                selectedOptionIndex = Mathf.Clamp(selectedOptionIndex, 0, optionToggles.Length - 1);
                UpdateDropdownSelection();
            }
        }
    }

    private ScrollRect FindDropdownScrollRect()
    {
        ScrollRect[] scrollRects = FindObjectsOfType<ScrollRect>();
        foreach (ScrollRect scrollRect in scrollRects)
        {
            // Returns the first active ScrollRect in the scene whose name contains "Dropdown List"
            // or that sits under the dropdown's root.
            if (scrollRect.gameObject.name.Contains("Dropdown List") ||
                scrollRect.transform.IsChildOf(dropdown.transform.root))
            {
                return scrollRect;
            }
        }
        return null;
    }

    private void OnValueChanged(int index)
    {
        if (wasValueChangedByUser)
        {
            wasValueChangedByUser = false;
            CloseDropdown();
        }
        else
        {
            selectedOptionIndex = index;
        }
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
        if (isExpanded)
        {
            CloseDropdown();
        }
    }

    public override void OnEnterFocus()
    {
        OpenDropdown();
        base.OnEnterFocus();
    }

    public override void OnExitFocus()
    {
        // Hides the list directly instead of through CloseDropdown, so leaving focus does not call
        // ExitFocusMode.
        base.OnExitFocus();
        if (isExpanded)
        {
            dropdown.Hide();
            isExpanded = false;
        }
    }
}
