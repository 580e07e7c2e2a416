/*
 * Activates the stalker when the player enters. It passes itself so the stalker can destroy this
 * trigger later.
 */
using UnityEngine;

public class StalkerTrigger : MonoBehaviour
{
    [SerializeField]
    private StalkerController stalker;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            stalker.Activate(gameObject);
    }
}
