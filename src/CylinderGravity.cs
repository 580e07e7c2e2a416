/*
 * Pulls the player toward the axis of this object's cylinder while attached, by setting the
 * player's gravity each frame to point from the player to the nearest point on the object's up
 * axis. Attaching happens on trigger entry when auto-attach is on, or through CheckIfPlayerIsOn.
 * It records the current gravity magnitude and orientation sharpness. Detaching on trigger exit
 * restores the sharpness and, optionally, the default gravity. While attached, the bonus
 * orientation sharpness eases toward 100. While detached, the gravity event can still fire when
 * the player is within the collider's radius.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class CylinderGravity : MonoBehaviour {
    
    /// <summary>
    /// Stays 0 until AttachPlayer runs, so without useSpecificMagnitude the event-only path reports
    /// a zero vector before the first attach.
    /// </summary>
    private float gravityMagnitude;
    [SerializeField] bool useSpecificMagnitude;
    [ShowIf("useSpecificMagnitude")] [SerializeField] float newMagnitude;
    [SerializeField] bool updateEvent;
    [SerializeField] bool autoDetach = true;
    [SerializeField] bool resetGravity = true;
    [ShowIf("updateEvent")] public UnityEvent<Vector3> onUpdateGravity = new UnityEvent<Vector3>();
    [SerializeField] private UnityEvent onAttach = new UnityEvent();
    [SerializeField] private UnityEvent onDetach = new UnityEvent();

    /// <summary>
    /// Sharpness in place before attaching, which DetachPlayer puts back.
    /// </summary>
    private float startSharpness;
    private float wantedSharpness = 100;
    
    private bool isActive;
    private bool autoAttach = true;

    PlayerController player => PlayerController.Instance;

    private void Update() {

        if (isActive) {
            if (player.BonusOrientationSharpness < wantedSharpness) {
                // The factor 0.75 * deltaTime closes that fraction of the gap each frame: at 60
                // fps, about 1.25% of the remaining distance to 100.
                player.BonusOrientationSharpness = Mathf.Lerp(player.BonusOrientationSharpness, wantedSharpness, 0.75f * Time.deltaTime);
            } else if (player.BonusOrientationSharpness > wantedSharpness) {
                // Values above the target are cut to it at once rather than eased.
                player.BonusOrientationSharpness = wantedSharpness;
            }

            ApplyCylinderGravity();
        } else if (updateEvent && IsPlayerCloseEnough()) {
            ApplyCylinderGravity(true);
        }

    }

    private void ApplyCylinderGravity(bool onlyEvent = false) {

        Vector3 playerPos = player.transform.position;
        Vector3 cylinderPos = transform.position;
        Vector3 cylinderUp = transform.up.normalized;

        // Trovo la distanza del centro del cilindro e il player proiettato sull'asse up del cilindro
        float t = Vector3.Dot(playerPos - cylinderPos, cylinderUp);

        // Trovo il punto più vicino del raggio del cilindro per arrivare alla direzione per la gravità
        Vector3 closestPoint = cylinderPos + cylinderUp * t;
        // Points from the player to its projection on the axis. A player exactly on the axis gives
        // a zero difference, and normalized then yields a zero vector.
        Vector3 newGravity = (closestPoint - playerPos).normalized * (useSpecificMagnitude ? newMagnitude : gravityMagnitude);

        if (!onlyEvent) {
            player.Gravity = newGravity;
        }

        if (updateEvent) {
            onUpdateGravity.Invoke(newGravity);
        }
    }

    // Public

    public void AttachPlayer() {
        gravityMagnitude = player.UnscaledGravity.magnitude;
        startSharpness = player.BonusOrientationSharpness;
        isActive = true;
        // Turns auto-attach back on, undoing any earlier SetAutoAttach(false).
        autoAttach = true;
        onAttach?.Invoke_Safe();
    }

    public void DetachPlayer() {
        if (resetGravity) {
            player.Gravity = PlayerController.Instance.DefaultGravity;
        }
        player.BonusOrientationSharpness = startSharpness;
        isActive = false;
        onDetach?.Invoke_Safe();
    }

    public void SetAutoAttach(bool newAutoAttach) {
        autoAttach = newAutoAttach;
    }

    public void CheckIfPlayerIsOn() {
        if (IsPlayerCloseEnough()) {
            AttachPlayer();
        }
    }

    /// <summary>
    /// Compares the player's perpendicular distance from the axis with the capsule's unscaled
    /// radius plus 0.05. For example, a radius of 2 gives a threshold of 2.05. Position along the
    /// axis is not checked.
    /// </summary>
    private bool IsPlayerCloseEnough() {

        // Recupera il CapsuleCollider
        CapsuleCollider capsuleCollider = GetComponent<CapsuleCollider>();
        if (capsuleCollider == null) {
            // Without a capsule collider the player never counts as close.
            return false;
        }

        // Parametri del cilindro
        Vector3 playerPos = player.transform.position;
        Vector3 cylinderPos = transform.position;
        Vector3 cylinderUp = transform.up.normalized;

        // Proietta il giocatore sull'asse del cilindro
        float t = Vector3.Dot(playerPos - cylinderPos, cylinderUp);

        // Calcola il punto più vicino sull'asse del cilindro
        Vector3 closestPoint = cylinderPos + cylinderUp * t;

        // Distanza dal punto al bordo più esterno del cilindro
        float baseDistance = capsuleCollider.radius;

        // Ignora la scala per distanze precise
        return Vector3.Distance(closestPoint, playerPos) < (baseDistance + 0.05f);
    }

    /// <summary>
    /// Skipped while already attached, so re-entering does not overwrite the recorded sharpness
    /// baseline.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        // Controlla che sia il player!
        if (autoAttach && other.CompareTag("Player") && !isActive) {
            AttachPlayer();
        }
    }

    /// <summary>
    /// With autoDetach off, the player stays attached after leaving until DetachPlayer is called.
    /// </summary>
    private void OnTriggerExit(Collider other) {
        // Controlla che sia il player!
        if (autoDetach && other.CompareTag("Player") && isActive) {
            DetachPlayer();
        }
    }

}
