/*
 * Shows a Tutorial entry with its enter, display and exit times when the Player enters the trigger
 * or Activate is called, optionally after delay_time seconds.
 */
using UnityEngine;
using TMPro;

public class TutorialTrigger : MonoBehaviour
{
    public Tutorial.Tutorials tutorial;
    public bool canTrigger = true;
    public float enter_time = 2.0f;
    public float display_time = 10.0f;
    public float exit_time = 3.0f;
    public bool onlyTriggerFromEvent;
    public float delay_time;
    public bool only_trigger_once;
    private bool triggered;
    
    private void OnTriggerEnter(Collider other)
    {
        // onlyTriggerFromEvent blocks only this collider path; Activate ignores it.
        if (!canTrigger || onlyTriggerFromEvent) return;

        if (only_trigger_once && triggered) return;
        
        if (other.CompareTag("Player"))
        {
            // Marked before any delay, so with only_trigger_once a second entry during the wait
            // does not queue another Show.
            triggered = true;
            if (delay_time > 0.0f)
            {
                Invoke(nameof(Show), delay_time);
                return;
            }
            Show();
        }
    }

    private void Show()
    {
        Tutorial.Display(tutorial, enter_time, display_time, exit_time);
    }

    public void Activate()
    {
        if (!canTrigger) return;

        if (only_trigger_once && triggered) return;
        triggered = true;

        if (delay_time > 0.0f)
        {
            Invoke(nameof(Show), delay_time);
            return;
        }

        Show();
    }
    
    public void SetCanTrigger(bool canTrigger)
    {
        this.canTrigger = canTrigger;
    }
}
