/*
 * Shows short-lived on-screen markers (a colored image plus a name label) for interactables, timed
 * events and generic triggers, through static methods that act on a single INSTANCE. Each Display
 * call sets its image color and text and starts a 2.5-second timer. Update counts every timer
 * down, fades the colors to transparent and clears a marker once its timer runs out. The timers
 * and flags are static, so they are shared by every copy of the component.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InteractionTimingCanvas : MonoBehaviour
{
    public Image Interactableimg;
    public TextMeshProUGUI InteractabletextObject;

    public Image GenericTriggerimg;
    public TextMeshProUGUI GenericTriggerTextObject;

    public Image TimedEventImg;
    public TextMeshProUGUI TimedEventTextObject;

    /// <summary>
    /// Set by the first Awake; static Display methods and hide helpers read the references through
    /// it.
    /// </summary>
    public static InteractionTimingCanvas INSTANCE;

    static float interactableTimer;
    static float timedEventTimer;

    static float genericTriggerTimer;

    static bool showingInteractable;
    static bool showingTimedEvent;
    static bool ShowingGenericTrigger;

    const float DISPLAY_LENGTH = 2.5f;

    // Color references
    Color NoAlphaRed;
    Color NoAlphaBlue;
    Color NoAlphaGreen;

    /// <summary>
    /// If any references are missing.
    /// </summary>
    static bool ReferencesMissing => INSTANCE == null || INSTANCE.Interactableimg == null ||
                                     INSTANCE.InteractabletextObject == null || INSTANCE.TimedEventImg == null ||
                                     INSTANCE.TimedEventTextObject == null;

    void Awake()
    {
        // Singleton
        if (INSTANCE == null)
        {
            INSTANCE = this;
        }
        else if (INSTANCE != this)
        {
            // Removes only the duplicate component, not its GameObject; the rest of Awake still
            // runs and acts on INSTANCE.
            Destroy(this);
        }

        NoAlphaBlue = new Color(0, 0, 1, 0);
        NoAlphaRed = new Color(1, 0, 0, 0);
        NoAlphaGreen = new Color(0, 1, 0, 0);

        TurnOffCompletely();
    }

    void TurnOffCompletely()
    {
        if (ReferencesMissing) return;

        // Once set, Update and each Display and Hide method return early, and no code in this
        // class clears the flag.
        TurnedOff = true;

        INSTANCE.Interactableimg.color = Color.clear;

        INSTANCE.TimedEventImg.color = Color.clear;

        INSTANCE.InteractabletextObject.text = string.Empty;

        INSTANCE.TimedEventTextObject.text = string.Empty;

        INSTANCE.GenericTriggerTextObject.text = string.Empty;
        INSTANCE.GenericTriggerimg.color = Color.clear;
    }

    static bool TurnedOff;

    /// <summary>
    /// Displays that an interactable has been triggered.
    /// </summary>
    /// <param name="i">The Interactable.</param>
    public static void DisplayInteractable(Interactable i)
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        INSTANCE.Interactableimg.color = Color.red;
        INSTANCE.InteractabletextObject.text = i.gameObject.name;

        // A repeat call restarts the countdown, so rapid triggers keep the marker on screen.
        interactableTimer = DISPLAY_LENGTH;
        showingInteractable = true;
    }

    void Update()
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        CountdownTimers();
        FadeColors();

        if (interactableTimer <= 0 && showingInteractable) HideInteractable();
        if (timedEventTimer <= 0 && showingTimedEvent) HideTimedEvent();
        if (genericTriggerTimer <= 0 && ShowingGenericTrigger) HideGenericTrigger();
    }

    void FadeColors()
    {
        if (showingInteractable)
        {
            // Only the alpha changes: a timer of 2.5 gives solid red, 1.25 gives alpha 0.5 and 0
            // gives fully transparent.
            Interactableimg.color = Color.Lerp(Color.red, NoAlphaRed, 1 - Mathf.InverseLerp(0, DISPLAY_LENGTH, interactableTimer));
        }

        if (showingTimedEvent)
        {
            TimedEventImg.color = Color.Lerp(Color.blue, NoAlphaBlue, 1 - Mathf.InverseLerp(0, DISPLAY_LENGTH, timedEventTimer));
        }

        if(ShowingGenericTrigger)
        {
            GenericTriggerimg.color = Color.Lerp(Color.green, NoAlphaGreen, 1 - Mathf.InverseLerp(0, DISPLAY_LENGTH, genericTriggerTimer));
        }
    }

    void HideTimedEvent()
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        showingTimedEvent = false;
        timedEventTimer = 0;

        INSTANCE.TimedEventImg.color = Color.clear;
        INSTANCE.TimedEventTextObject.text = string.Empty;
    }

    /// <summary>
    /// Timers keep decreasing below zero; the hide checks in Update only act while the matching
    /// showing flag is set.
    /// </summary>
    void CountdownTimers()
    {
        interactableTimer -= Time.deltaTime;
        timedEventTimer -= Time.deltaTime;
        genericTriggerTimer -= Time.deltaTime;
    }

    void HideInteractable()
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        showingInteractable = false;
        interactableTimer = 0;

        INSTANCE.Interactableimg.color = Color.clear;
        INSTANCE.InteractabletextObject.text = string.Empty;
    }

    /// <summary>
    /// Displays that a timed event has started.
    /// </summary>
    /// <param name="timedEventAction">The Timed Event that has started.</param>
    /// <param name="time">How long it will take to finish.</param>
    public static void DisplayTimedEventStart(TimedEventAction timedEventAction, float time)
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        INSTANCE.TimedEventImg.color = Color.blue;
        INSTANCE.TimedEventTextObject.text = timedEventAction.gameObject.name;
        // Appends the duration after a space, so an object named Door with time 3 shows "Door 3".
        INSTANCE.TimedEventTextObject.text +=  $" {time}";

        timedEventTimer = DISPLAY_LENGTH;
        showingTimedEvent = true;
    }

    internal static void DisplayGenericTrigger(GenericTrigger genericTrigger)
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        INSTANCE.GenericTriggerimg.color = Color.blue;
        INSTANCE.GenericTriggerTextObject.text = genericTrigger.gameObject.name;

        // Shares the 2.5-second display length and fade with the other markers.
        genericTriggerTimer = DISPLAY_LENGTH;
        ShowingGenericTrigger = true;
    }

    void HideGenericTrigger()
    {
        if (TurnedOff) return;
        if (ReferencesMissing) return;

        ShowingGenericTrigger = false;
        genericTriggerTimer = 0;

        INSTANCE.GenericTriggerimg.color = Color.clear;
        INSTANCE.GenericTriggerTextObject.text = string.Empty;
    }
}
