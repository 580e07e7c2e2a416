/*
 * On Player entry, passes the configured load and unload zone to
 * LoadZoneController.Instance.UpdateLoadZones.
 */
using UnityEngine;

public class LoadZoneTrigger : MonoBehaviour
{
    [SerializeField] private LoadZone loadZones;
    [SerializeField] private LoadZone unloadZones;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LoadZoneController.Instance.UpdateLoadZones(loadZones, unloadZones);
        }
    }
}
