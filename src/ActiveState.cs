using System.Collections;
using UnityEngine;

/// <summary>
/// Only this state enables the death collider and lets CheckIfPlayerDies kill. The recovery marker
/// is left as wind-up set it.
/// </summary>
public class ActiveState : ITrapState
{
    public IEnumerator Execute(DeathTrapController context)
    {
        Debug.Log("ACTIVE");

        context.ToggleDeathCollider(true);

        context.tempWindUpCollider.SetActive(false);

        // Pre-set the next state to Recovery
        context.SetNextState(new RecoveryState());

        // Wait for the active/attack phase
        yield return new WaitForSeconds(context.activeDuration);

        // Move to the Recovery state
        context.TransitionTo(new RecoveryState());
    }
}
