/*
 * Singleton hub that paintings use to report being picked up, placed or retyped. It records the
 * area the player is in and the one painting being carried, and rebroadcasts each move or type
 * change as an event that every PaintingObject subscribes to, so each painting can react to the
 * others.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

public class PaintWorldController : NamedActionHandler
{
    /// <summary>
    /// The first instance to run Awake becomes _Instance; any later one only logs an error and is
    /// not stored.
    /// </summary>
    static PaintWorldController _Instance;
    public static PaintWorldController Instance => _Instance;
    public PaintingType currentArea;
    [ReadOnly, SerializeField] PaintingObject currentlyCarrying;
    public event Action<PaintingObject, PaintingType> onPaintingMoved;
    public event Action<PaintingType, PaintingType> onPaintingSwitchedType;

    private void Awake()
    {
        if (_Instance == null)
            _Instance = this;
        else
            Debug.LogError("Theres more than one paintworldcontroller in the scene", this);
    }

    public void SetCurrentArea(PaintingType newCurrentArea)
    {
        currentArea = newCurrentArea;
    }

    /// <summary>
    /// If something is already carried it only warns and then replaces it. Listeners get the move
    /// to None before area is set, so they can still read the painting's previous area.
    /// </summary>
    public void PickUpPainting(PaintingObject painting)
    {
        if (currentlyCarrying != null)
            Debug.LogWarning("Pickup was triggered but the player was already carrying the painting " +
                currentlyCarrying.gameObject.name + ",something went wrong", painting);

        painting.DisableAll();

        onPaintingMoved?.Invoke(painting, PaintingType.None);

        painting.area = PaintingType.None;
        currentlyCarrying = painting;
    }

    /// <summary>
    /// Unlike PutdownCurrentPainting, this leaves currentlyCarrying untouched.
    /// </summary>
    public void PutdownPainting(PaintingObject painting)
    {
        painting.area = currentArea;
        onPaintingMoved?.Invoke(painting, currentArea);
    }

    public void PutdownCurrentPainting()
    {
        if (currentlyCarrying == null)
        {
            Debug.LogWarning("Tried to putdown painting but the players currentlyCarrying painting is null. Returning...");
            return;
        }
        currentlyCarrying.area = currentArea;
        onPaintingMoved?.Invoke(currentlyCarrying, currentArea);
        // Cleared after the event so handlers still see the carried painting while reacting.
        currentlyCarrying = null;
    }

    public void UpdatePaintingType(PaintingType oldPaintingType, PaintingType newPaintingType)
    {
        onPaintingSwitchedType?.Invoke(oldPaintingType, newPaintingType);
    }

    public void SetPainting(PaintingObject painting, PaintingType newArea)
    {
        painting.area = newArea;
        onPaintingMoved?.Invoke(painting, newArea);
    }
}
