/*
 * Holds an on/off state and a list of registered RequireElectricity devices, and passes each state
 * change to every device in that list. Devices join and leave through AddNewDevice and
 * RemoveDevice, which ignore duplicates and absent entries.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class PowerSource : MonoBehaviour
{
    [SerializeField]
    private bool isTurnedOn;
    public bool getIsTurnedOn => isTurnedOn;

    public bool reactToLight = true;

    [SerializeField]
    [ReadOnly]
    private List<RequireElectricity> elecricDevices = new();

    public void TurnOn()
    {
        foreach (RequireElectricity electricDevice in elecricDevices)
        {
            // Null entries in the list are skipped.
            electricDevice?.TurnOn();
        }
        isTurnedOn = true;

    }

    public void TurnOff()
    {
        foreach (RequireElectricity electricDevice in elecricDevices)
        {
            electricDevice?.TurnOff();
        }
        isTurnedOn = false;
    }

    [Button("Toggle Powerstate (debug)", EButtonEnableMode.Playmode)]
    public void ToggleDevices()
    {
        foreach (RequireElectricity electricDevice in elecricDevices)
        {
            // Each device gets the opposite of the current state. The flag flips only after the
            // loop, so every device is judged against the same old state.
            if (isTurnedOn)
                electricDevice?.TurnOff();
            else
                electricDevice?.TurnOn();
        }
        isTurnedOn = !isTurnedOn;
    }

    public void AddNewDevice(RequireElectricity electricDevice)
    {
        if (!elecricDevices.Contains(electricDevice))
        {
            elecricDevices.Add(electricDevice);
        }
    }

    public void RemoveDevice(RequireElectricity electricDevice)
    {
        if (elecricDevices.Contains(electricDevice))
        {
            elecricDevices.Remove(electricDevice);
        }
    }
}
