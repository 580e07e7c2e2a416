/*
 * Base class for devices fed by a PowerSource. On Start it registers itself with the source and,
 * unless told not to, matches the source's current on or off state by calling TurnOn or TurnOff.
 * Subclasses supply those two methods.
 */
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// We have specifc actions assigned to when we turn on/off an object
/// </summary>
public abstract class RequireElectricity : MonoBehaviour
{
    public PowerSource powerSource;

    /// <summary>
    /// A read-only inspector string whose warning box is hidden once a power source is assigned.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    [HideIf("HasPower")]
    [InfoBox( "This component needs a powersource", EInfoBoxType.Warning)]
    private string infoBox = "Assign a powersource";

    private bool HasPower => powerSource != null;

    [Tooltip("This will update the state of this object in start to whatever the powersource has")]
    public bool updateStateInStart = true;

    protected virtual void Start ()
    {
        InitializePowerSource();
    }

    /// <summary>
    /// Protected so that subclasses which override Start can still register. Registration happens
    /// even when updateStateInStart is false. Only the first state sync depends on that flag.
    /// </summary>
    protected void InitializePowerSource()
    {
        //Check if there is a source set
        if (powerSource == null)
        { 
            Debug.LogError("There is no powersource assigned", this);
            return; 
        }

        powerSource.AddNewDevice(this);

        if (updateStateInStart == false) return;

        if(powerSource.getIsTurnedOn)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }
    }

    /// <summary>
    /// In the editor, draws a green line from this device to its power source.
    /// </summary>
    private void OnDrawGizmosSelected() 
    {
        if(powerSource == null) return; 

        Gizmos.color = Color.green; 
        Gizmos.DrawLine(transform.position, powerSource.gameObject.transform.position); 
    }

    public abstract void TurnOn();

    public abstract void TurnOff();
}
