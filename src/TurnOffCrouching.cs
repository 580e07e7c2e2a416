/*
 * Trigger volume that blocks crouching while a Player-tagged collider is inside. It allows
 * crouching again on exit and whenever the component is disabled or destroyed.
 */
using UnityEngine;

public class TurnOffCrouching : MonoBehaviour
{
    private Collider col;

    private void Awake()
    {
        // Without a collider the component turns itself off. A solid collider is switched to a
        // trigger so the enter and exit callbacks fire.
        col = GetComponent<Collider>();

        if (col == null)
        {
            Debug.LogError("no collider attache to " + name);
            enabled = false;
            return;
        }

        if (!col.isTrigger)
        {
            col.isTrigger = true;
            Debug.LogWarning("collider on " + name + " was not set to IsTrigger - forced change at runtime");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        PlayerController.Instance.SetCanCrouch(false);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        PlayerController.Instance.SetCanCrouch(true);
    }

    private void OnDestroy()
    {
        PlayerController.Instance.SetCanCrouch(true);
    }

    private void OnDisable()
    {
        PlayerController.Instance.SetCanCrouch(true);
    }
}
