using System.Collections;
using UnityEngine;

/// <summary>
/// Death collider off and wind-up marker on. After windUpDuration the trap moves to Active. The
/// next state is stored first so a paused trap resumes at Active.
/// </summary>
public class WindUpState : ITrapState
{
    public IEnumerator Execute(DeathTrapController context)
    {
        Debug.Log("Winding up...");

        context.ToggleDeathCollider(false);

        context.tempWindUpCollider.SetActive(true);
        context.tempRecoveryCollider.SetActive(false);

        // Pre-set the next state to Active
        context.SetNextState(new ActiveState());

        // Wait for the duration of wind-up
        yield return new WaitForSeconds(context.windUpDuration);

        // Move to the Active state
        context.TransitionTo(new ActiveState());
    }
}
