/*
 * Trigger volume that sets PlayerController.Instance.canJump to false on entry and true on exit.
 * SetCanJump lets other code set the flag directly.
 */
using UnityEngine;

public class TurnOffJumping : MonoBehaviour
{
    [SerializeField] private bool changeWithAction;
    bool playerInMe;
    private Collider col;

    private void Awake()
    {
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

    public void SetCanJump(bool canJump)
    {
        PlayerController.Instance.canJump = canJump;
    }

    private void OnValidate()
    {
        // Editor-time rename of any object whose name contains "Gameobject".
        if (name.Contains("Gameobject"))
            name = "Turn Off Jumping";
    }

    private void OnTriggerEnter(Collider other)
    {
        // With changeWithAction on, any collider passes this check, not only the Player.
        if (!other.CompareTag("Player") && !changeWithAction) return;
        PlayerController.Instance.canJump  = false;
        playerInMe = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") && !changeWithAction) return;
        PlayerController.Instance.canJump  = true;

        // playerInMe follows the last enter or exit of any collider that passed the check.
        // OnDestroy re-enables jumping only while it is still set.
        playerInMe = false;
    }

    private void OnDestroy()
    {
        if (playerInMe)
            PlayerController.Instance.canJump = true;
    }
}
