/*
 * Runs a timed trap as a chain of ITrapState coroutines, wind-up then active then recovery, where
 * each state starts the next itself through TransitionTo. Each state calls SetNextState on entry,
 * which lets ToggleTrapActive resume from the state after the one that was running. The death
 * collider is on only in ActiveState, and CheckIfPlayerDies respawns the player only while that
 * state is current.
 */
using NaughtyAttributes;
using UnityEngine;

public class DeathTrapController : MonoBehaviour
{
    [Header("Trap variables")]
    [SerializeField] public GameObject deathCollider;
    public float windUpDuration = 1.0f;
    public float activeDuration = 1.0f;
    public float recoveryDuration = 1.0f;
    public bool isRepeating = true;
    public bool startTrapActive = true;
    private bool trapActive = true;

    private ITrapState currentState;
    private ITrapState nextState;
    private Coroutine stateRoutine;

    [Header("TEMP")]
    public GameObject tempWindUpCollider;
    public GameObject tempRecoveryCollider;

    private void Start()
    {
        if (startTrapActive)
        {
            TransitionTo(new WindUpState());
        }
    }

    /// <summary>
    /// Transition the trap to a new state, starting its coroutine only
    /// once we have the correct reference to `context`.
    /// </summary>
    public void TransitionTo(ITrapState newState)
    {
        // While inactive every transition is refused, which is how a running state's final
        // TransitionTo stops the chain after ToggleTrapActive(false); the running coroutine itself
        // keeps going until then.
        if (!trapActive)
        {
            return;
        }

        if (newState == null)
        {
            Debug.Log("State machine finished.");
            return;
        }

        currentState = newState;
        // The previous routine is not stopped here; states call TransitionTo as their last step,
        // so normally only one runs.
        stateRoutine = StartCoroutine(currentState.Execute(this));
    }

    /// <summary>
    /// Pre-set the next state the trap should transition to.
    /// </summary>
    public void SetNextState(ITrapState next)
    {
        nextState = next;
    }

    /// <summary>
    /// Toggle actual damage collider
    /// </summary>
    public void ToggleDeathCollider(bool active)
    {
        if (deathCollider == null)
        {
            Debug.LogError("Missing deathColliderObject on " + gameObject.name + name);
            return;
        }

        deathCollider.SetActive(active);
    }

    public void ToggleTrapActive(bool active)
    {
        trapActive = active;

        if (!active)
        {
            TransitionTo(null);
        }

        if (active)
        {
            if (stateRoutine != null)
            {
                StopCoroutine(stateRoutine);
            }
            // Example: disabled during wind-up, nextState is ActiveState, so re-enabling goes
            // straight to the active phase.
            TransitionTo(nextState);
        }
    }

    public void CheckIfPlayerDies()
    {
        if (currentState != null && currentState.GetType() == typeof(ActiveState))
        {
            PlayerDies();
        }
    }
    private void PlayerDies()
    {
        Debug.LogError("DIED");
        RespawnManager.Instance.RespawnAtCurrent();
    }

    [Button("Debug : Enable Trap", EButtonEnableMode.Playmode)]
    private void DebugToolEnableMachine()
    {
        ToggleTrapActive(true);
    }

    [Button("Debug : Disable Trap", EButtonEnableMode.Playmode)]
    private void DebugToolDisableMachine()
    {
        ToggleTrapActive(false);
    }
}
