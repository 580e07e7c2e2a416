/*
 * Makes the boat wheel a two-stage, one-shot control for BoatSequance. Each use drains the fuel
 * gauge and fires onInteract. The first use starts the voyage, and after EnableEnd the next use
 * starts the ending. While canMove is false, which both stages set, using the wheel only fires
 * onLockedInteract.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoatWheel : Interactable
{
    [SerializeField]
    private BoatSequance boatSequance;

    [SerializeField]
    private BoatFuelGauge boatFuelGauge;

    [SerializeField]
    private UnityEvent onInteract;

    [SerializeField]
    private UnityEvent onLockedInteract;


    public bool canMove;
    private bool canStartEnd;
    private bool hasStarted;
    private bool hasStartedEnd;

    /// <summary>
    /// Starting the voyage clears canMove, so canMove must also be set true elsewhere before the
    /// ending can start.
    /// </summary>
    public void EnableEnd()
    {
        CanInteract = true;
        canStartEnd = true;
    }

    public override void Interact()
    {
        base.Interact();

        if (canMove)
        {
            if (canStartEnd)
            {
                if (!hasStartedEnd)
                {
                    boatFuelGauge.DrainGuage();
                    boatSequance.StartEnd();
                    canMove = false;
                    CanInteract = false;
                    hasStartedEnd = true;
                    onInteract.Invoke();
                }
            }
            else
            {
                if (!hasStarted)
                {
                    boatFuelGauge.DrainGuage();
                    boatSequance.StartMoving();
                    hasStarted = true;
                    canMove = false;
                    CanInteract = false;
                    onInteract.Invoke();
                }
            }
        }
        else
            onLockedInteract.Invoke();

    }
}
