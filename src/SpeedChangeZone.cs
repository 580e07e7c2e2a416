/*
 * A trigger zone that eases the player's MaxStableMoveSpeed from its speed on entry to a target,
 * either a fixed value or a multiple of the entry speed, over changeTime seconds. On exit it eases
 * back to the entry speed. The static activeZone lets only one zone drive the speed at a time:
 * entering a new zone force-stops the previous one without restoring its speed. The component
 * stays disabled until the player enters, and each Start and each trigger entry logs a deprecation
 * warning.
 */
using UnityEngine;

public class SpeedChangeZone : MonoBehaviour
{
    /// <summary>
    /// Off does nothing, Inside eases toward the target, and Leaving eases back and then switches
    /// to Off at the end.
    /// </summary>
    public enum ZoneStates { Off, Inside, Leaving }

    /// <summary>
    /// interpolates between enter speed and the target sped by the 'timer' value
    /// </summary>
    public float Speed
    {
        get
        {
            // For example, enterSpeed 6, targetSpeed 9 and timer 0.5 give 7.5.
            return Mathf.Lerp(enterSpeed, targetSpeed, timer);
        }
    }

    public bool isPercentageChange;
    [NaughtyAttributes.ShowIf("isPercentageChange")]
    public float speedMultiplier;
    [NaughtyAttributes.HideIf("isPercentageChange")]
    public float newSpeedValue;

    public ZoneStates currentState;


    public float enterSpeed;
    public float targetSpeed;
    public float changeTime;

    /// <summary>
    /// The 'time' along the lerp between entered speed and target speed, automatically clamped to 0-1
    /// </summary>
    public float timer;

    /// <summary>
    /// This is the only zone whose Update and OnTriggerExit act.
    /// </summary>
    private static SpeedChangeZone activeZone;

    private void Start()
    {
        WarningMessage();
        // Disabling the component stops Update from running until OnTriggerEnter enables it.
        this.enabled = false;
        currentState = ZoneStates.Off;
    }

    private void OnTriggerEnter(Collider other)
    {
        WarningMessage();
        if (!other.CompareTag("Player")) return;
        currentState = ZoneStates.Inside;
        this.enabled = true;
        timer = 0;
        // The previous zone is stopped without restoring its speed.
        if (activeZone != null) activeZone.ForceExit();

        // The current speed, which may be part-way through another zone's change, becomes the
        // starting point.
        enterSpeed = PlayerData.instace.playerController.MaxStableMoveSpeed;
        if (isPercentageChange)
        {
            // For example, 5 times a multiplier of 1.5 gives 7.5.
            targetSpeed = enterSpeed * speedMultiplier;
        }
        else
        {
            targetSpeed = newSpeedValue;
        }
        activeZone = this;//being active allows one change zone to be disabled by another when forcefully exited
    }

    void ForceExit()
    {
        Debug.Log("force exit " + name);
        currentState = ZoneStates.Off;
        timer = 0;
    }

    private void OnTriggerExit(Collider other)
    {
        // Exits from a zone that was replaced by another are ignored.
        if (activeZone != this) return;
        if (!other.CompareTag("Player")) return;

        if (activeZone != this)
        {
            //this should never happen
            currentState = ZoneStates.Off;
            timer = 0;
        }
        else
        {
            // Swapping the ends makes the exit ease from the current speed back to the speed on
            // entry, restarting the timer.
            currentState = ZoneStates.Leaving;
            targetSpeed = enterSpeed;
            enterSpeed = PlayerData.instace.playerController.MaxStableMoveSpeed;
            timer = 0;
        }
    }
    void SetSpeed(float speed)
    {
        PlayerData.instace.playerController.MaxStableMoveSpeed = speed;
    }
    void Update()
    {
        if (currentState == ZoneStates.Off)
        {
            return;
        }
        if (activeZone != this) return;
        // With changeTime 2 and a 0.016 s frame, the timer rises 0.008 per frame and reaches 1
        // after 2 s. Abs lets a negative time work the same way, and 0 gives infinity, which the
        // clamp turns into an instant change.
        timer += Time.deltaTime / Mathf.Abs(changeTime);
        ClampTimer();
        SetSpeed(Speed);
        if (currentState == ZoneStates.Leaving)
        {
            // The clamp sets the timer to exactly 1, so this equality check holds at the end. The
            // component stays enabled afterwards, and Update returns early while Off.
            if (timer == 1)
            {
                currentState = ZoneStates.Off;
                if (activeZone == this) activeZone = null;
            }
        }
    }
    void ClampTimer()
    {
        timer = Mathf.Max(0, timer);
        timer = Mathf.Min(1, timer);
    }
    void WarningMessage()
    {
        Debug.LogWarning(this.GetType().Name + " is a deprechated speed trigger please switch it out for MovespeedTrigger");
    }
}
