/*
 * Forwards the base class's power on and off calls to two inspector events, so scene objects can
 * react to power without a subclass of their own.
 */
using UnityEngine.Events;

public class GenericRequireElectricity : RequireElectricity
{
    public UnityEvent onTurnOn = new UnityEvent();
    public UnityEvent onTurnOff = new UnityEvent();

    public override void TurnOff()
    {
        onTurnOff.Invoke();
    }

    public override void TurnOn()
    {
        onTurnOn.Invoke();
    }
}
