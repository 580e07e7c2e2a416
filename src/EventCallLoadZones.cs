/*
 * Hands its two serialized zones, load then unload, to LoadZoneController's UpdateLoadZones.
 */
using UnityEngine;

public class EventCallLoadZones : MonoBehaviour
{
    [SerializeField] private LoadZone loadZone;
    [SerializeField] private LoadZone unloadZone;
    
    public void UpdateLoadZones()
    {
        LoadZoneController.Instance.UpdateLoadZones(loadZone, unloadZone);
    }
}
