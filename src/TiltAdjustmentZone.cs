/*
 * A player trigger and a set of event-callable actions that drive the static TiltingSystem. On
 * entry it either removes tilting data or assigns this zone's data, and it can disable its
 * collider so that it fires only once. Start sets data and turns the system on. Stop lerps toward
 * disabled values, then hard-resets the data and turns the system off after the same delay.
 */
using UnityEngine;

public class TiltAdjustmentZone : MonoBehaviour
{

    public bool DisableTilting;
    [NaughtyAttributes.HideIf("DisableTilting")]
    public TiltingSystem.TiltData data;

    public bool triggerOnce;

    public BoxCollider col;

    public void ActionSetMissles(bool isActive)//bool is to future proof by allowing for some stuff to not happen
    {
        // The current data is read and written back so that only the missiles flag changes.
        var data = TiltingSystem.GetData();
        data.missiles = isActive;
        TiltingSystem.AssignData(data);
    }

    public void ActionStartTilting()
    {
        TiltingSystem.AssignData(this.data);
        TiltingSystem.isActive = true;
    }

    public void ActionStopTilting(float delay)
    {
        // Start lerping to disabled values
        TiltingSystem.StartLerpToDisabled(delay);
        
        Debug.Log($"ActionStopTilting() - Starting lerp over {delay} seconds");
        // StopTilting is called by name, so the string must match the method name.
        Invoke("StopTilting", delay);
    }

    private void StopTilting()
    {
        HardResetTiltingData();
        TiltingSystem.isActive = false;
        Debug.Log("StopTilting() - System disabled");
    }

    /// <summary>
    /// Ensure data gets reset to avoid simular problems
    /// </summary>
    void HardResetTiltingData()
    {
        TiltingSystem.HardResetData();
    }

    /// <summary>
    /// Entering only changes the data; TiltingSystem.isActive is left as it is.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        if(DisableTilting)
        {
            TiltingSystem.RemoveTiltingData();
        }
        else
        {
            TiltingSystem.AssignData(this.data);
        }
        
        if(triggerOnce)
        {
            // The col field is disabled, so it must reference this zone's trigger for the zone to
            // fire only once.
            col.enabled = false;
        }
    }
}
