/*
 * Adds one light to DarknessController while the Player is inside this trigger and darkness is
 * active, and removes it when the player leaves or the component is disabled. hasAdded limits each
 * trigger to one light, so enter and repeated stay calls never add twice.
 */
using UnityEngine;

public class AddLightTrigger : MonoBehaviour
{
    private bool hasAdded;
    private Collider col;

    private void Start()
    {
        col = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        if (!hasAdded && DarknessController.Instance.DarknessActive)
        {
            hasAdded = true;
            DarknessController.Instance.AddLight();
        }
    }

    /// <summary>
    /// Stay catches the case where darkness becomes active after the player has already entered.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        if (!hasAdded && DarknessController.Instance.DarknessActive)
        {
            hasAdded = true;
            DarknessController.Instance.AddLight();
        }
    }
    
    private void OnDisable()
    {
        if (hasAdded)
        {
            hasAdded = false;
            DarknessController.Instance.RemoveLight();
        }
    }
    
    private void OnEnable()
    {
        col = GetComponent<Collider>();
        if (col == null) return;
        if (PlayerData.instace == null || PlayerData.instace.playerTransform == null) return;

        if (!hasAdded)
        {
            
            // Enabling while the player is already inside adds the light at once. bounds is the
            // world axis-aligned box, so it can be larger than a rotated or non-box collider.
            if (col.bounds.Contains(PlayerData.instace.playerTransform.position))
            {
                hasAdded = true;
                DarknessController.Instance.AddLight();
            }
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") || !hasAdded) return;

        if (hasAdded)
        {
            hasAdded = false;
            DarknessController.Instance.RemoveLight();
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (col == null) return;
    }
}
