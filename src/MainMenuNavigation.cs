/*
 * Drives keyboard or gamepad navigation of a vertical list of MenuButtons by sending synthetic
 * pointer enter, exit and click events through the current EventSystem. selectedOption is -1 while
 * nothing is highlighted. Vertical input moves the highlight with a repeat cooldown, any mouse
 * movement clears it, and Select clicks the highlighted button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MainMenuNavigation : MonoBehaviour
{
    [SerializeField] private MenuButton[] buttons;
    public float navigationCooldown = 0.2f;
    private int selectedOption = -1;
    private float lastNavigationTime = 0;

    void Update()
    {
        if(enabled)
        {
            UpdateNavigation();
        }
    }

    void UpdateNavigation()
    {
        if(EventSystem.current == null)
        {
            Debug.Log("Eventsystem is null");
            return;
        }

        if(InputManager.Instance.Input.UI.Select.WasPressedThisFrame())
        {
            // With nothing highlighted, a Select press falls through to the mouse and navigation
            // checks below.
            if(selectedOption >= 0 && selectedOption < buttons.Length)
            {
                buttons[selectedOption]?.OnPointerClick(new(EventSystem.current));
                return;
            }
        }

        // Mouse movement override
        if (Mouse.current != null && Mouse.current.delta.ReadValue().magnitude > 0.01f)
        {
            // Mouse movement hands control back to pointer hover, so the highlighted button gets
            // an exit event and the selection is cleared.
            if(selectedOption >= 0 && selectedOption < buttons.Length)
            {
                buttons[selectedOption]?.OnPointerExit(new(EventSystem.current));
            }
            selectedOption = -1;
            return;
        }

        Vector2 navigation = InputManager.Instance.Input.UI.Navigation.ReadValue<Vector2>();

        // Only a push past half deflection counts as a step.
        if (Mathf.Abs(navigation.y) > 0.5f)
        {
            // Unscaled time keeps navigation working while Time.timeScale is zero.
            if (Time.unscaledTime >= lastNavigationTime + navigationCooldown)
            {
                if(selectedOption >= 0 && selectedOption < buttons.Length)
                {
                    buttons[selectedOption]?.OnPointerExit(new(EventSystem.current));
                }

                if (navigation.y > 0)
                {
                    selectedOption--;
                }
                else
                {
                    selectedOption++;
                }

                // From -1, either direction lands on the first button: down gives 0, and up gives
                // -2, which is clamped to 0. At the ends of the list the selection stops rather
                // than wrapping.
                selectedOption = Mathf.Clamp(selectedOption, 0, buttons.Length - 1);
                if (selectedOption >= 0 && selectedOption < buttons.Length)
                {
                    buttons[selectedOption]?.OnPointerEnter(new(EventSystem.current));
                }

                lastNavigationTime = Time.unscaledTime;
            }
        }
        else
        {
            // Releasing the input resets the timer so the next push moves at once. Holding it
            // repeats the step every navigationCooldown seconds.
            lastNavigationTime = 0;
        }
    }
}
