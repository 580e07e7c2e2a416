/*
 * Drives a yes/no confirmation from menu navigation. Entering focus runs OnConfirm, which resets
 * the choice to no, shows the no highlight and fires the main trigger's click and event. While
 * focused, horizontal input picks yes or no, and select fires the matching EventTrigger. OnBack
 * then hides both highlights and the prompt before handing back to the base class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ConfirmButtonNavigationObject : SettingsNavigationObject
{
    [Header("Button Settings")]
    public UnityEvent onButtonClick;
    public EventTrigger button;
    public EventTrigger yesEvent;
    public EventTrigger noEvent;
    public GameObject yesHover;
    public GameObject noHover;
    public SettingsUI_ResetSaveData resetSaveDataObJ;

    /// <summary>
    /// Current choice, where false means no; it is reset to no each time OnConfirm runs.
    /// </summary>
    private bool selectedYes;

    private void Awake()
    {
        if (button == null)
        {
            button = GetComponent<MenuButton>();
        }
    }

    public override void OnConfirm()
    {
        selectedYes = false;
        UpdateHover();
        button?.OnPointerClick(new PointerEventData(EventSystem.current));
        onButtonClick?.Invoke();
    }

    public override void HandleFocusedInput(Vector2 navigationInput, bool selectPressed)
    {


        float x = navigationInput.x;

        // Left past 0.1 picks yes and right past 0.1 picks no; input within ±0.1 keeps the
        // previous choice, so x = 0.05 leaves it unchanged.
        if (x < -.1f)
        {
            //yes
            selectedYes = true;
        }
        else if (x > .1f)
        {
            //no
            selectedYes = false;

        }

        UpdateHover();



        if (selectPressed)
        {
            if (selectedYes)
            {
                yesEvent?.OnPointerClick(new PointerEventData(EventSystem.current));
                Debug.Log("Pressed yes");
            }
            else
            {
                noEvent?.OnPointerClick(new PointerEventData(EventSystem.current));
                Debug.Log("Pressed no");
            }
            OnBack();
        }
    }

    public override void OnBack()
    {
        DisableHover();
        resetSaveDataObJ?.HideYesAndNo();
        base.OnBack();
    }


    public override void OnEnterFocus()
    {
        OnConfirm();
        base.OnEnterFocus();


    }

    private void UpdateHover()
    {
        yesHover?.SetActive(selectedYes);
        noHover?.SetActive(!selectedYes);
    }

    private void DisableHover()
    {
        yesHover?.SetActive(false);
        noHover?.SetActive(false);

    }


    public override bool WantsFocus()
    {
        return true;
    }
}
