/*
 * Holds one viewmodel animation as an editor-created asset: its frame textures, loop and reverse
 * options, an optional action frame, custom viewbob data and FMOD sound settings. The
 * NaughtyAttributes ShowIf conditions only hide fields in the inspector unless their toggle is on.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// ScriptableObject for viewmodel animations.
/// Contains animation frames, settings, and audio configuration.
/// </summary>
[CreateAssetMenu(fileName = "NewViewmodelAnimation", menuName = "Viewmodel/ViewmodelAnimation")]
public class ViewmodelAnimation : ScriptableObject
{
    [Header("Animation Settings")]
    public Texture2D[] animationFrames;
    public string animationName;
    public bool loop;
    public bool reverseable;

    [Header("Animation Type")]
    public bool isExitAnimation;
    public bool isEntranceAnimation;

    [Header("Action Frame")]
    public actionFrameType actionFrameType;

    /// <summary>
    /// Viewmodels compare this with their current frame index, as ActionAnimationViewmodel does for
    /// slot 2, so it counts positions in animationFrames.
    /// </summary>
    [ShowIf("HasActionFrame")]
    public int actionFrameIndex; // only shows if actionFrameType not none

    private bool HasActionFrame
    {
        get { return actionFrameType != actionFrameType.none; }
    }

    [Header("Viewbob Settings")]
    public bool customViewbob;

    [ShowIf("customViewbob")]
    public ViewbobHandData viewbobSettings;

    [Header("Audio Settings")]
    public bool hasSound;

    [ShowIf("hasSound")]
    public EventReference viewmodelSoundEvent;

    [ShowIf("hasSound")]
    public float soundVolume = 1f;

    /// <summary>
    /// The reverse sound fields are shown only when both reverseable and hasSound are set.
    /// </summary>
    [ShowIf(EConditionOperator.And, "reverseable", "hasSound")]
    public AudioClip customReverseSound;

    [ShowIf(EConditionOperator.And, "reverseable", "hasSound")]
    [InfoBox("Event needs to be a timeline for reverse sound to work (not an action)")]
    public EventReference customReverseSoundEvent;
}
