using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

/// <summary>
/// Tracks whether a light beam is on this planet and fires its events only when that state changes.
/// </summary>
public class PlanetReceiver : MonoBehaviour
{
    [Foldout("Planet Settings")]
    [Label("Planet ID")]
    [InfoBox("Unique identifier for this planet. If empty, the GameObject name will be used.")]
    [SerializeField] private string planetId;

    [Foldout("Events")]
    [Tooltip("Triggered when this planet is hit by a light beam")]
    public UnityEvent OnLightBeamHit;

    [Foldout("Events")]
    [Tooltip("Triggered when this planet is no longer hit by a light beam")]
    public UnityEvent OnLightBeamLost;

    /// <summary>
    /// Not serialized, so every play session starts unlit.
    /// </summary>
    [Foldout("Status")]
    [ReadOnly, ShowNonSerializedField]
    [Label("Is Currently Lit")]
    private bool isLit = false;

    private void Awake()
    {
        // If planetId is empty, use the GameObject name as ID
        if (string.IsNullOrEmpty(planetId))
        {
            // Two planets left blank with the same GameObject name end up with the same ID.
            planetId = gameObject.name;
        }
    }

    /// <summary>
    /// Called when a light beam hits this planet
    /// </summary>
    public void HandleLightBeamHit()
    {
        // Repeated hit reports while lit do nothing, so a beam checked every frame fires
        // OnLightBeamHit once.
        if (!isLit)
        {
            isLit = true;
            // isLit is already true here, so listeners calling IsLit see the new state.
            OnLightBeamHit.Invoke();

            // Log the state change
            Debug.Log($"Planet {planetId} is now lit");
        }
    }

    /// <summary>
    /// Called when a light beam leaves this planet
    /// </summary>
    public void HandleLightBeamLost()
    {
        if (isLit)
        {
            isLit = false;
            OnLightBeamLost.Invoke();

            // Log the state change
            Debug.Log($"Planet {planetId} is no longer lit");
        }
    }

    /// <summary>
    /// Returns whether this planet is currently lit
    /// </summary>
    public bool IsLit()
    {
        return isLit;
    }

    /// <summary>
    /// Returns the planet's ID
    /// </summary>
    public string GetPlanetId()
    {
        return planetId;
    }

    
}
