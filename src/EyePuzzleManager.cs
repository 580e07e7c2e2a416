using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ties the eye puzzle to its gate: the final cave console opens the gate and, once solved, closes
/// every eye for good.
/// </summary>
public class EyePuzzleManager : MonoBehaviour
{
    [SerializeField] private GateController gate;
    [SerializeField] private List<Eye> eyes;

    private bool eyesClosedForGood;

    public void ForceOpenGate()
    {
        Debug.Log("Eye puzzle: opening gate");
        gate.RaiseGate();
    }

    public void CloseAllEyesForGood()
    {
        eyesClosedForGood = true;
        CloseEyes();
    }

    private void LateUpdate()
    {
        // Keeps the eyes shut after the puzzle is solved, whatever else changes their state.
        if (eyesClosedForGood)
        {
            CloseEyes();
        }
    }

    private void CloseEyes()
    {
        foreach (Eye eye in eyes)
        {
            eye.currentState = Eye.EyeState.Closed;
        }
    }
}
