/*
 * Describes one viewmodel as an asset: its identifier, category, queue priority, ordered animation
 * slots and hand usage. representBothHands (one animation drawn for both hands) and
 * isDoubleViewmodel (two canvases, with connectedViewmodel naming the other hand's collection)
 * exclude each other, and the inspector helpers hide each option while the other is set.
 */
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// ScriptableObject for viewmodel collections.
/// Manages groups of related viewmodel animations.
/// </summary>
[CreateAssetMenu(fileName = "NewViewmodelCollection", menuName = "Viewmodel/ViewmodelCollection")]
public class ViewmodelCollection : ScriptableObject
{
    [Header("General Settings")]
    [Tooltip("Unique Identifier for specific viewmodel")]
    public Viewmodel viewmodelID;

    [ReadOnly] public int viewmodelIndex = 0;

    [Tooltip("Type of viewmodel")]
    public ViewmodelCategory viewmodelCategory;

    [Tooltip("Priority of the viewmodel controls which viewmodel should show and which should be put in queue")]
    public int priority;

    /// <summary>
    /// Order matters because viewmodel classes pick entries by fixed index; ClickInteractViewmodel
    /// uses 0 for reach, 1 for loop and 2 for the interaction.
    /// </summary>
    public ViewmodelAnimation[] animations;

    [Header("Double Viewmodel Settings")]

    [HideIf("CheckIsDoubleViewmodel")]
    [Tooltip("The viewmodel uses two hands in one animation")]
    public bool representBothHands = false;

    [ShowIf("CheckRepresentBothHands")]
    [Tooltip("Viewmodel can't be added unless both hands are free.")]
    public bool cancelViewmodelIfOccupied;

    [HideIf("CheckRepresentBothHands")]
    [Tooltip("The viewmodel uses two hands on different canvases.")]
    public bool isDoubleViewmodel;

    /// <summary>
    /// Returns isDoubleViewmodel only while representBothHands is clear. For example, if both are
    /// true it returns false, so representBothHands stays visible and the double-viewmodel fields
    /// stay hidden.
    /// </summary>
    private bool CheckIsDoubleViewmodel() // handles what should be hidden
    {
        if (representBothHands) return false;
        else return isDoubleViewmodel;
    }

    private bool CheckRepresentBothHands()
    {
        if (isDoubleViewmodel) return false;
        else return representBothHands;
    }
    
    [ShowIf("CheckIsDoubleViewmodel")]
    [Tooltip("Viewmodel can't be added unless both hands are free.")]
    public bool needsBothHands;

    [ShowIf("CheckIsDoubleViewmodel")]
    [Tooltip("The viewmodel occupying the other hand")]
    public ViewmodelCollection connectedViewmodel;

    [Header("Specific ViewmodelType toggles")]
    public bool dontSkipHover;
    public bool AAVwalk;
}
