using UnityEngine;

/// <summary>
/// Raises the tower along local Y as the player advances from startPosition toward endPosition, and
/// shrinks the glow as it rises. Once the heart area is entered, the tower stays where it is.
/// </summary>
public class TowerReveal : MonoBehaviour
{
    [Header("References")]
    public Transform player;           // JugadorTransform
    public Transform tower;
    public Transform glow;

    [Header("Reveal Distance Objects")]
    public Transform startPosition;
    public Transform endPosition;

    [Header("Tower Reveal Settings")]
    public float hiddenY = -3f;        // Y position when player is far
    public float revealedY = -0.255f;  // Y position when player reaches EndZone

    [Header("Glow Scale Settings")]
    public Vector3 glowMaxScale = new Vector3(3, 3, 3); // Scale when tower is fully hidden
    public Vector3 glowMinScale = new Vector3(0.8f, 0.8f, 0.8f); // Scale when tower is fully revealed

    [Header("Parallax Settings")]
    public float parallaxExponent = 2f;   // Slow start on reveal

    // Internal locking
    private bool revealLocked = false;

    void Awake()
    {
        if (tower == null || glow == null ||
            startPosition == null || endPosition == null)
        {
            // Any missing reference but the player disables the component, so Update never runs for it.
            enabled = false;
        }
    }

    void Update()
    {
        if (player == null)
        {
            if (PlayerData.instace != null && PlayerData.instace.playerController != null)
            {
                player = PlayerData.instace.playerController.gameObject.transform;
            }
            else
            {
                Debug.LogWarning("TowerReveal: Unable to assign player because PlayerData or its playerController is null.", this);
                return;
            }
        }

        // Once the player has entered the heart area, the tower stops moving
        if (!revealLocked && HeartMezmerrizingForce.EnteredArea)
            revealLocked = true;

        // The lock is never cleared, so the tower stays frozen for the rest of this component's
        // life.
        if (revealLocked)
            return;

        Vector3 start = startPosition.position;
        Vector3 end = endPosition.position;
        Vector3 dir = (end - start).normalized;   // forward direction
        float totalDistance = Vector3.Distance(start, end);

        // Project player's position onto reveal direction
        float progress = Vector3.Dot(player.position - start, dir);
        // Only movement along start to end counts, so sideways motion changes nothing. The clamp
        // keeps the ratio in 0..1 even before the start or past the end.
        progress = Mathf.Clamp(progress, 0, totalDistance);

        // Linear ratio
        float rawRatio = progress / totalDistance;

        // Parallax ease (slow start)
        float parallaxT = Mathf.Pow(rawRatio, parallaxExponent);

        // Apply to tower Y only
        Vector3 towerLocal = tower.localPosition;
        // Example: total 10, progress 5, exponent 2 gives ratio 0.5, t 0.25 and Y = -3 + 0.25 *
        // 2.745 ≈ -2.31.
        towerLocal.y = Mathf.Lerp(hiddenY, revealedY, parallaxT);
        tower.localPosition = towerLocal;

        // Glow reacts to tower Y
        float towerNormalized = Mathf.InverseLerp(hiddenY, revealedY, tower.localPosition.y);
        // The glow is at max scale when the tower is hidden and at min scale when it is fully
        // revealed.
        glow.localScale = Vector3.Lerp(glowMaxScale, glowMinScale, towerNormalized);
    }
}
