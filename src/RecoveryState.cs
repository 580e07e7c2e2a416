using System.Collections;
using UnityEngine;

/// <summary>
/// TransitionTo(null) only logs. The cycle restarts at wind-up only when isRepeating is set.
/// nextState stays WindUp, so re-enabling the trap restarts the cycle.
/// </summary>
public class RecoveryState : ITrapState
{
    public IEnumerator Execute(DeathTrapController context)
    {
        Debug.Log("Recovering...");

        context.ToggleDeathCollider(false);

        context.tempWindUpCollider.SetActive(false);
        context.tempRecoveryCollider.SetActive(true);

        context.SetNextState(new WindUpState());

        // Wait for the recovery phase
        yield return new WaitForSeconds(context.recoveryDuration);

        // Transition back to wind-up if this is meant to be repeating
        context.TransitionTo(null);

        if (context.isRepeating)
        {
            context.TransitionTo(new WindUpState());
        }
    }
}
