using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// easy utility class to add dynamic listeners to inputdetector events
/// done with intention to solve quick assignment and reduce time
/// instead of creating custom inspectors and drawers for any methods to delay
/// </summary>
public class InputDetectorEventAction : MonoBehaviour
{
    [SerializeField] UnityEvent onHasntJumped = new UnityEvent();
    [SerializeField] UnityEvent onHasntCrouched = new UnityEvent();


    /// <summary>
    /// Does nothing once any InputDetector has recorded a jump, since the flag is static and
    /// shared.
    /// </summary>
    public void TriggerOnHasntJumpedEvent()
    {
        if (InputDetector.hasJumped)
            return;

        onHasntJumped?.Invoke_Safe();
    }

    /// <summary>
    /// Same rule for crouching.
    /// </summary>
    public void TriggerOnHasntCrouchedEvent()
    {
        if (InputDetector.hasCrouched) return;
        onHasntCrouched?.Invoke_Safe();
    }
}
