/*
 * Runs a timer while it is both active and allowed to trigger, and invokes countdownEvent each
 * time the timer reaches the countdown length. The public methods let other objects start, pause,
 * reset or retarget it.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class CountdownEvent : MonoBehaviour
{
    [SerializeField] bool canTrigger = true;
    [SerializeField] float countdown = 3;
    [SerializeField] bool triggerOnce = true;
    [SerializeField] private UnityEvent countdownEvent = new UnityEvent();
    [ShowNonSerializedField] private float timer;
    [ShowNonSerializedField] private bool isActive;
 

    public void SetCountdownActive(bool isActive)
    {
        this.isActive = isActive;
    }

    public void SetCanTrigger(bool canTrigger)
    {
        this.canTrigger = canTrigger;
    }

    public void SetCountdown(float newCountdown)
    {
        countdown = newCountdown;
    }
    
    
    public void ExitTimer()
    {
        // Unlike SetCountdownActive(false), which keeps the elapsed time, this also zeroes it.
        isActive = false;
        timer = 0f;
    }


    public void ResetTimer()
    {
        timer = 0f;
    }

    void Update()
    {
        if (isActive == false || canTrigger == false) return;
        
        timer += Time.deltaTime;

        if (!(timer >= countdown)) return;
        countdownEvent?.Invoke_Safe();
        timer = 0f;
        
        // With triggerOnce set, both flags are cleared after firing, so the countdown runs again
        // only after SetCanTrigger(true) and SetCountdownActive(true).
        if (!triggerOnce) return;
       
        isActive = false;
        canTrigger = false;
    }


}
