/*
 * Turns darkness on through the darkness controller singleton when the player enters this trigger,
 * and off when the player leaves. Other colliders are ignored. The tendril spawn distance is used
 * here only to size an editor gizmo.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DarknessTrigger : MonoBehaviour {

    [Header("Tendrils settings")]
    [SerializeField] private float tendrilsSpawnDistance = 5f;
    [SerializeField] private float tendrilsMaxGrowthTime = 5f;
    DarknessController darknessController;

    void Start() {
        // Cached once, so the controller singleton must exist by the time Start runs.
        darknessController = DarknessController.Instance;
    }

    private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Player")) return;

        darknessController.EnableDarkness();
    }

    private void OnTriggerExit(Collider other) {
        if (!other.CompareTag("Player")) return;

        darknessController.DisableDarkness();

        // Darkness can still be active after disabling, in which case a light is added.
        if (DarknessController.Instance.DarknessActive) {
            DarknessController.Instance.AddLight();
        }
    }

    private void OnDrawGizmosSelected() {

        // Disegna un cubo per visualizzare la distanza di spawn dei tentacoli
        Gizmos.color = Color.red;
        Vector3 cubeSize = new Vector3(tendrilsSpawnDistance, tendrilsSpawnDistance, tendrilsSpawnDistance);

        Gizmos.DrawWireCube(transform.position, cubeSize);

    }
}
