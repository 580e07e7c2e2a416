/*
 * Plays audio clips from a scene object by adding one AudioSource component per playing sound, or
 * two for a stereo-locked pair, and keeping them in activeSounds. PlaySound picks a path by
 * emitter type or stereo-locked mode, applies the overlap rule, then CreateAudioSource configures
 * and starts the sources. Each frame Update tests the camera position against a sphere or box
 * range and turns it into a falloff factor between 0 and 1. Range changes pause and mute sounds or
 * resume them, UpdateSoundEmitter scales volumes and removes finished one-shots, and an optional
 * timer replays Random or Single emitters while in range. Start must run first because it caches
 * the camera transform that Update reads.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

public class SoundEmitter : MonoBehaviour
{
    /// <summary>
    /// Single and Random play once per PlaySound. Looping and Soundscape set the source to loop,
    /// and Soundscape is always 2D (see CheckIsGlobal).
    /// </summary>
    public enum EmitterType
    {
        Single,
        Looping,
        Random,
        Soundscape
    }

    [BoxGroup("Global Settings")]
    [Tooltip("Type of sound emitter.")]
    [SerializeField]
    private EmitterType emitterType;

    /// <summary>
    /// Consulted by CheckOverlap for Single, Random and stereo-locked plays. A Looping play always
    /// stops earlier sounds first, and a Soundscape play adds another source with no check.
    /// </summary>
    public enum OverlapType
    {
        AllowOverlap,
        Interrupt,
        IgnoreWhilePlaying
    }

    [BoxGroup("Global Settings")]
    [Tooltip("Type of sound overlap handling.")]
    [HideIf("IsLoopingOrSoundscapeEmitterType")]
    [SerializeField]
    private OverlapType overlapType;

    /// <summary>
    /// When true, or when the emitter is a Soundscape, sources get spatialBlend 0 (2D), and the
    /// stereo-locked option can take effect.
    /// </summary>
    [BoxGroup("Global Settings")]
    [Tooltip("If sound can be heard from anywhere at the same volume and no direction")]
    [HideIf("IsSoundscapeEmitterType")]
    [SerializeField]
    private bool isGlobal;

    /// <summary>
    /// Added to transform.position for range tests, box falloff and gizmos. The AudioSources
    /// themselves sit on this GameObject.
    /// </summary>
    [BoxGroup("Bounds Settings")]
    [Tooltip("Used for culling sounds.")]
    [SerializeField]
    private Vector3 positionOffset = Vector3.zero;

    /// <summary>
    /// Sphere radius beyond which falloff is 0, multiplied by the largest lossyScale axis; a value
    /// of 10 under scale (2,1,1) gives 20.
    /// </summary>
    [BoxGroup("Bounds Settings")]
    [Tooltip("Used for culling sounds.")]
    [HideIf("UseBoxFalloff")]
    [SerializeField]
    [MinValue(0)]
    private float maxRangeOffset = 10;

    /// <summary>
    /// Inside this scaled radius falloff is 1. OnValidate keeps it below maxRangeOffset.
    /// </summary>
    [BoxGroup("Bounds Settings")]
    [Tooltip("Smoothly transition from culled sound to normal volume within this range.")]
    [HideIf("UseBoxFalloff")]
    [SerializeField]
    [MinValue(0)]
    private float minRangeOffset = 5;
 
    /// <summary>
    /// Full box sizes, not half extents, scaled per axis by lossyScale; IsInsideBox halves them.
    /// </summary>
    [BoxGroup("Bounds Settings")]
    [Tooltip("Inner box size where sound is at full volume")]
    [ShowIf("UseBoxFalloff")]
    [SerializeField]
    private Vector3 boxMinRange = new Vector3(1, 1, 1);
 
    /// <summary>
    /// Added to every axis of the scaled inner box to form the outer box. For example, inner
    /// (2,2,2) with offset 0.5 gives outer (2.5,2.5,2.5), which is 0.25 beyond each face.
    /// </summary>
    [BoxGroup("Bounds Settings")]
    [Tooltip("How far beyond min range the sound can be heard")]
    [ShowIf("UseBoxFalloff")]
    [SerializeField]
    [MinValue(0)]
    private float boxMaxOffset = 0.5f;
    
    [BoxGroup("Falloff Settings")]
    [Tooltip("Uses a box for falloff. Not recommended but best used with Soundscapes")]
    [SerializeField]
    private bool UseBoxFalloff;

    [BoxGroup("Sound Settings")]
    [Tooltip("The audio mixer of which this sound will play through")]
    [SerializeField]
    private AudioMixerGroup audioMixerGroup;

    /// <summary>
    /// Each entry's own volume is multiplied by the emitter volume when it plays.
    /// </summary>
    [BoxGroup("Sound Settings")]
    [Tooltip("List of random sounds to be played if the emitter type is Random.")]
    [ShowIf("IsRandomEmitterType")]
    [SerializeField]
    private List<RandomSound> randomSounds = new List<RandomSound>();

    [BoxGroup("Sound Settings")]
    [Tooltip("Audio clip to be played if the emitter type is Single or Looping.")]
    [HideIf(EConditionOperator.Or, "IsRandomEmitterType", "CheckUseLockedStereoSound")]
    [SerializeField]
    private AudioClip audioClip;

    /// <summary>
    /// The right clip is stored in the base clip field and drives the primary source, so clip
    /// length and random start time come from it.
    /// </summary>
    [BoxGroup("Sound Settings")]
    [Tooltip("Mono audio played from the right ear")]
    [ShowIf("CheckUseLockedStereoSound")]
    [SerializeField]
    private AudioClip audioClip_right;
    [BoxGroup("Sound Settings")]
    [Tooltip("Mono audio played from the right ear")]
    [ShowIf("CheckUseLockedStereoSound")]
    [SerializeField]
    private AudioClip audioClip_left;

    /// <summary>
    /// Honored by CheckPlayOnAwake for both Looping and Soundscape emitters.
    /// </summary>
    [BoxGroup("Sound Settings")]
    [Tooltip("Looping audio doesn't require activation.")]
    [ShowIf("IsLoopingEmitterType")]
    [SerializeField]
    private bool playOnAwake;

    [BoxGroup("Sound Settings")]
    [Tooltip("Randomize the start time of the audio clip for looping or soundscape emitters.")]
    [ShowIf("IsLoopingOrSoundscapeEmitterType")]
    [SerializeField]
    private bool randomizeStartTime;

    [BoxGroup("Sound Settings")]
    [Tooltip("Sound will play with a random pitch.")]
    [SerializeField]
    private bool randomizePitch;

    [BoxGroup("Sound Settings")]
    [Tooltip("Use rotation locked stereo sound")]
    [ShowIf("ShouldShowUseLockedStereoSound")]
    [SerializeField]
    private bool useLockedStereoSound;

    /// <summary>
    /// Multiplied by falloff every frame in UpdateSoundEmitter, so the heard level is falloff times
    /// volume.
    /// </summary>
    [BoxGroup("Sound Settings")]
    [Tooltip("Global volume for all sound effects listed.")]
    [SerializeField]
    [Range(0, 1)]
    private float volume = 1;
    
    /// <summary>
    /// Pitch becomes 1 plus a uniform value in [-pitchRange, pitchRange]; the default 0.083 gives
    /// 0.917 to 1.083.
    /// </summary>
    [BoxGroup("Sound Settings")]
    [Tooltip("Range for how much the pitch should shift. 0 is none, 1 is between -1 and 2.")]
    [ShowIf("randomizePitch")]
    [SerializeField]
    [Range(0, 1)]
    private float pitchRange = .083f;

    [BoxGroup("Random Settings")]
    [Tooltip("Type of random sound selection.")]
    [ShowIf("IsRandomEmitterType")]
    [SerializeField]
    private RandomSelectionType randomSelectionType = RandomSelectionType.RoundRobin;
    
    /// <summary>
    /// Only acts for Random and Single emitters (CheckAutomaticallyPlayRandomSound).
    /// </summary>
    [BoxGroup("RandomSoundPlayer")]
    [Tooltip("Type of random sound selection.")]
    [HideIf(EConditionOperator.Or, "IsSoundscapeEmitterType", "IsLoopingEmitterType")]
    [SerializeField]
    private bool AutomaticallyPlayRandomSound;
    
    /// <summary>
    /// OnValidate raises maxAutoDelay to this value if it is lower.
    /// </summary>
    [BoxGroup("RandomSoundPlayer")]
    [ShowIf("CheckAutomaticallyPlayRandomSound")]
    [MinValue(0)]
    [Tooltip("Minimum delay between automatic plays.")]
    [SerializeField]
    private float minAutoDelay = 1;
    [BoxGroup("RandomSoundPlayer")]
    [ShowIf("CheckAutomaticallyPlayRandomSound")]
    [MinValue(0)]
    [Tooltip("Maximum delay between automatic plays.")]
    [SerializeField]
    private float maxAutoDelay = 5;
    
    /// <summary>
    /// Set true by CreateAudioSource, false by StopAllActiveSounds, and otherwise recomputed in
    /// UpdateSoundEmitter from the list.
    /// </summary>
    private bool isPlaying;
    private Transform playerCamera;
    /// <summary>
    /// Between 0 and 1. Recomputed on every Update that gets past the throttle, and 0 when out of
    /// range.
    /// </summary>
    private float falloff;
    /// <summary>
    /// Each entry owns AudioSource components added to this GameObject. CleanupSound destroys them
    /// when the entry leaves the list.
    /// </summary>
    private List<SoundInstance> activeSounds = new List<SoundInstance>();
    /// <summary>
    /// Position in sequentialRandomSounds for the Sequential mode.
    /// </summary>
    private int sequentialIndex;
    /// <summary>
    /// Index of the last SemiRandom pick. It starts at -1 so the first pick is unrestricted.
    /// </summary>
    private int lastRandomIndex = -1;
    private int currentRoundRobinIndex;
    /// <summary>
    /// Range result from the previous checked frame, used to detect transitions. CreateAudioSource
    /// also reads it to start new sounds paused when the player is out of range.
    /// </summary>
    private bool wasInRange;
    /// <summary>
    /// True once an in-range timer has been scheduled. It is cleared when the player leaves range.
    /// </summary>
    private bool isWaitingForAutoPlay;
    private float nextAutoPlayTime;
    /// <summary>
    /// Shuffled copy of randomSounds consumed one entry at a time by the Sequential mode.
    /// </summary>
    private List<RandomSound> sequentialRandomSounds = new List<RandomSound>();
    
    
    /// <summary>
    /// While idle, range checks run at most once per checkInterval seconds, so entering range can
    /// be noticed up to 0.5 s late.
    /// </summary>
    private float nextCheckTime;
    private float checkInterval = .5f;

    
    /// <summary>
    /// Built on first access to LabelStyle, not at class load.
    /// </summary>
    private static readonly Lazy<GUIStyle> LabelStyleLazy = new Lazy<GUIStyle>(CreateLabelStyle);

    private static GUIStyle LabelStyle => LabelStyleLazy.Value;


    /// <summary>
    /// Both sphere radii scale with the largest lossyScale axis, so parent scaling enlarges them
    /// too.
    /// </summary>
    private float EffectiveMinRange => minRangeOffset * GetMaxScale();
    private float EffectiveMaxRange => maxRangeOffset * GetMaxScale();

    
    /// <summary>
    /// The inner box scales per axis, while the outer margin scales by the largest axis only.
    /// </summary>
    private Vector3 ScaledBoxMin => Vector3.Scale(boxMinRange, transform.lossyScale);
    private float ScaledBoxMaxOffset => boxMaxOffset * GetMaxScale();
    private Vector3 ScaledBoxMax => ScaledBoxMin + Vector3.one * ScaledBoxMaxOffset;


    /// <summary>
    /// Uses lossyScale, so parent scale is included. With non-uniform scale the largest axis is
    /// chosen, so the scaled sphere covers the stretched object.
    /// </summary>
    private float GetMaxScale()
    {
        return Mathf.Max(transform.lossyScale.x, 
            transform.lossyScale.y, 
            transform.lossyScale.z);
    }

    public void DebugTrace()
    {
    }

    private void Start()
    {
        // Cached once here; Update and UpdateFalloff read this transform every frame.
        playerCamera = MainCameraMover.instance.transform;
        if (CheckPlayOnAwake())
        {
            PlaySound();
        }
    }

    private void Update()
    {
        // Early exit if we don't need to update (not playing, no pending deletions, not near player)
        if (!isPlaying && !isWaitingForAutoPlay && !wasInRange)
        {
            // Throttle distance checks when inactive
            if (Time.time < nextCheckTime)
            {
                return;
            }
            
            // Once the player is in range, or anything is playing or waiting, this branch is
            // skipped and the check runs every frame.
            nextCheckTime = Time.time + checkInterval;
        }
        
        Vector3 emitterPos = transform.position + positionOffset;
        Vector3 playerPos = playerCamera.position;
        
        bool inRange = false;
        float distance = 0;

        if (!UseBoxFalloff)
        {
            // Sphere-based check using squared distance
            Vector3 delta = playerPos - emitterPos;
            float sqrDistance = delta.sqrMagnitude;
        
            // Compare with squared ranges to avoid sqrt
            float maxRangeSqr = EffectiveMaxRange * EffectiveMaxRange;
        
            // Strict comparison, so a camera exactly at the maximum radius counts as out of range.
            inRange = sqrDistance < maxRangeSqr;
        
            if (inRange)
            {
                // Only calculate actual distance if we need it for falloff
                distance = Mathf.Sqrt(sqrDistance);
                UpdateFalloff(distance);
            }
            else
            {
                falloff = 0;
            }
        }
        else
        {
            // Box-based check - no need for distance calc if outside bounds
            inRange = IsInsideBox(playerPos, ScaledBoxMax);
        
            // Only calculate distance and apply falloff if inside the box
            if (inRange)
            {
                // Box mode computes this distance, but UpdateFalloff then ignores it and calls
                // CalculateBoxFalloff with the camera position.
                distance = Vector3.Distance(playerPos, emitterPos);
            
                // Update falloff calculation based on distance
                UpdateFalloff(distance);
            }
            else
            {
                falloff = 0;
            }
        }
    
        // Only call these methods when the state actually changes
        if (inRange != wasInRange)
        {
            // Runs only on transitions, and before UpdateSoundEmitter, so that call already sees
            // the updated isActive flags and muted or resumed sources.
            if (inRange)
            {
                OnEnterRange();
            }
            else
            {
                OnExitRange();
            }
            wasInRange = inRange;
        }

        if (isPlaying)
        {
            UpdateSoundEmitter();
        }

        // The first in-range frame only schedules, so the first play comes after a full random
        // delay. For example, with delays 1 to 5 and entry at t=10, it lands between 11 and 15.
        // Leaving range cancels the wait, and re-entry starts a fresh one.
        if (CheckAutomaticallyPlayRandomSound())
        {
            if (inRange)
            {
                if (!isWaitingForAutoPlay)
                {
                    ScheduleNextAutoPlay();
                    isWaitingForAutoPlay = true;
                }
                else if (Time.time >= nextAutoPlayTime)
                {
                    PlaySound();
                    ScheduleNextAutoPlay();
                }
            }
            else
            {
                isWaitingForAutoPlay = false;
            }
        }
    }

    /// <summary>
    /// Editor hook that runs when inspector values change. If min is 12 and max is 10, min becomes
    /// 9.9 so the falloff lerp keeps a nonzero span.
    /// </summary>
    private void OnValidate()
    {
        if (minRangeOffset >= maxRangeOffset)
        {
            minRangeOffset = maxRangeOffset - 0.1f;
        }
        
        if (UseBoxFalloff)
        {
            boxMaxOffset = Mathf.Max(0, boxMaxOffset);
            boxMinRange = Vector3.Max(boxMinRange, Vector3.zero);
        }
        
        if (maxAutoDelay < minAutoDelay)
        {
            maxAutoDelay = minAutoDelay;
        }
    }
    
    

    private void ScheduleNextAutoPlay()
    {
        // Float Random.Range includes both ends, so equal delays give a fixed interval.
        nextAutoPlayTime = Time.time + Random.Range(minAutoDelay, maxAutoDelay);
    }

    
    /// <summary>
    /// In edit mode, emitters that start by themselves (Looping with playOnAwake, or any
    /// Soundscape) show the playing icon. Otherwise the icon follows isPlaying, with separate icons
    /// for global emitters.
    /// </summary>
    private void OnDrawGizmos()
    {
        bool drewAutoIcon = false;

        if (!Application.isPlaying)
        {
            // Always play icon for auto emitters in editor
            if ((playOnAwake && IsLoopingEmitterType()) || 
                 emitterType == EmitterType.Soundscape)
            {
                // Show icon for emitters that will play automatically
                if (!isGlobal || emitterType == EmitterType.Soundscape)
                {
                    Gizmos.DrawIcon(transform.position, "SoundPlaying");
                }
                else
                {
                    Gizmos.DrawIcon(transform.position, "SoundPlayingGlobal");
                }
                
                // Skip the on/off icon logic
                drewAutoIcon = true;
            }
        }

        // Regular icon display (fallback or if not an auto-emitter)
        if (!drewAutoIcon)
        {
            if (!isGlobal || emitterType == EmitterType.Soundscape)
            {
                Gizmos.DrawIcon(transform.position, isPlaying ? "SoundPlaying" : "SoundOff", true);
            }
            else
            {
                Gizmos.DrawIcon(transform.position, isPlaying ? "SoundPlayingGlobal" : "SoundOffGlobal", true);
            }
        }

        float yOffset = 0.5f;

        // SOUND MISSING warning logic
        yOffset = DrawSoundMissingWarning(yOffset);

        // NO AUDIO MIXER GROUP warning logic
        yOffset = DrawMixerMissingWarning(yOffset);
    }

    /// <summary>
    /// Only the first Random entry is checked for a clip. Stereo-locked mode is tested before the
    /// type, so a locked emitter asks for both side clips instead of audioClip. The offset advances
    /// by 0.3 only when a warning applies, so later warnings stack above it.
    /// </summary>
    private float DrawSoundMissingWarning(float yOffset)
    {
        bool soundMissing = false;
        string soundMissingText = "";
        Color warningColor = Color.red;

        if (emitterType == EmitterType.Random)
        {
            if (randomSounds.Count == 0 || randomSounds[0].clip == null)
            {
                soundMissing = true;
                soundMissingText = "SOUND MISSING";
            }
        }
        else if (CheckUseLockedStereoSound())
        {
            if (audioClip_left == null || audioClip_right == null)
            {
                soundMissing = true;
                soundMissingText = "STEREO SOUND MISSING";
            }
        }
        else if (emitterType == EmitterType.Soundscape || IsSingleOrLoopingEmitterType())
        {
            if (audioClip == null)
            {
                soundMissing = true;
                soundMissingText = "SOUND MISSING";
            }
        }

        if (soundMissing)
        {
            DrawWarningLabel(
                positionOffset + Vector3.up * yOffset,
                soundMissingText,
                warningColor
            );
            return yOffset + 0.3f;
        }

        return yOffset;
    }

    /// <summary>
    /// Same stacking rule as DrawSoundMissingWarning: it adds 0.3 only when the mixer group is
    /// unset.
    /// </summary>
    private float DrawMixerMissingWarning(float yOffset)
    {
        if (audioMixerGroup == null)
        {
            DrawWarningLabel(
                positionOffset + Vector3.up * yOffset,
                "NO AUDIO MIXER GROUP",
                Color.red
            );
            return yOffset + 0.3f;
        }

        return yOffset;
    }

    private void DrawWarningLabel(Vector3 position, string text, Color color)
    {
        GUIStyle labelStyle = new GUIStyle();
        labelStyle.alignment = TextAnchor.MiddleCenter;
        labelStyle.fontStyle = FontStyle.Bold;
        labelStyle.fontSize = 12;
        labelStyle.normal.textColor = color;
        labelStyle.normal.background = CreateBackgroundTexture(Color.white);
    }


    private void OnDrawGizmosSelected()
    {
        DrawRangeGizmos();
    }
    
    

    /// <summary>
    /// Stereo-locked mode takes precedence over emitterType. CreateAudioSource still decides
    /// looping from emitterType, so a locked Looping or Soundscape emitter loops its pair.
    /// </summary>
    public void PlaySound()
    {
        DebugTrace();
        
        if (CheckUseLockedStereoSound())
        {
            PlayLockedStereoSound();
            return;
        }
        
        switch (emitterType)
        {
            case EmitterType.Single:
                PlaySingleSound();
                break;
            case EmitterType.Looping:
                PlayLoopingSound();
                break;
            case EmitterType.Random:
                PlayRandomSound();
                break;
            case EmitterType.Soundscape:
                PlaySoundscape();
                break;
        }
    }


    /// <summary>
    /// Both side clips are required. The overlap rule runs before creation, so an Interrupt setting
    /// stops earlier sounds even for this pair.
    /// </summary>
    private void PlayLockedStereoSound()
    {
        if (audioClip_left == null || audioClip_right == null)
        {
            ErrorLog.Log("Tried to play SoundEmitter without stereo audio present.");
            Debug.LogError("Click here for relevant SoundEmitter", this);
            return;
        }

        if (!CheckOverlap(overlapType))
        {
            return;
        }
        
        SoundInstanceStereoLocked sound = new SoundInstanceStereoLocked
        {
            clip = audioClip_right,
            clip_left = audioClip_left,
            volume = volume
        };
        
        CreateAudioSource(sound);
    }

    private void PlaySingleSound()
    {
        if (audioClip == null)
        {
            ErrorLog.Log("Tried to play SoundEmitter without audio present.");
            Debug.LogError("Click here for relevant SoundEmitter", this);
            return;
        }
        
        if (!CheckOverlap(overlapType))
        {
            return;
        }
        
        SoundInstance sound = new SoundInstance
        {
            clip = audioClip,
            volume = volume
        };
        
        CreateAudioSource(sound);
    }

    /// <summary>
    /// No overlap check here: every call stops all current sounds first, so at most one loop from
    /// this path plays at a time.
    /// </summary>
    private void PlayLoopingSound()
    {
        if (audioClip == null)
        {
            ErrorLog.Log("Tried to play SoundEmitter without audio present.");
            Debug.LogError("Click here for relevant SoundEmitter", this);
            return;
        }

        // Always stop existing loop before playing
        StopAllActiveSounds();

        SoundInstance sound = new SoundInstance
        {
            clip = audioClip,
            volume = volume
        };

        CreateAudioSource(sound);
    }

    /// <summary>
    /// An entry volume of 0.5 with an emitter volume of 0.8 plays at 0.4, before falloff is
    /// applied.
    /// </summary>
    private void PlayRandomSound()
    {
        if (randomSounds.Count == 0)
        {
            ErrorLog.Log("Tried to play random sound without any clips configured.");
            Debug.LogError("Click here for relevant SoundEmitter", this);
            return;
        }

        if (!CheckOverlap(overlapType))
        {
            return;
        }
        
        RandomSound selectedSound = SelectRandomSound();
        SoundInstance sound = new SoundInstance
        {
            clip = selectedSound.clip,
            volume = (selectedSound.volume * volume)
        };
        
        CreateAudioSource(sound);
    }

    /// <summary>
    /// Skips the overlap check, so repeated calls add more looping sources on top of the existing
    /// ones.
    /// </summary>
    private void PlaySoundscape()
    {
        if (audioClip == null)
        {
            ErrorLog.Log("Tried to play SoundEmitter without audio present.");
            Debug.LogError("Click here for relevant SoundEmitter", this);
            return;
        }

        SoundInstance sound = new SoundInstance
        {
            clip = audioClip,
            volume = volume
        };

        CreateAudioSource(sound);
    }

    /// <summary>
    /// Interrupt clears everything, then allows the play. IgnoreWhilePlaying allows it only when
    /// the list is empty, which counts paused out-of-range entries too. AllowOverlap falls through
    /// to true.
    /// </summary>
    private bool CheckOverlap(OverlapType overlap)
    {
        switch (overlap)
        {
            case OverlapType.Interrupt:
                StopAllActiveSounds();
                return true;
            case OverlapType.IgnoreWhilePlaying:
                return activeSounds.Count == 0;
        }

        return true;
    }

    /// <summary>
    /// Destroys every source, empties the list and marks the emitter idle.
    /// </summary>
    private void StopAllActiveSounds()
    {
        foreach (var sound in activeSounds)
        {
            CleanupSound(sound);
        }
        activeSounds.Clear();
        isPlaying = false;
    }


    /// <summary>
    /// Assumes randomSounds is non-empty, which PlayRandomSound checks first.
    /// </summary>
    private RandomSound SelectRandomSound()
    {
        switch (randomSelectionType)
        {
            case RandomSelectionType.RoundRobin:
                return HandleRoundRobinSelection();
            case RandomSelectionType.Sequential:
                return HandleSequentialSelection();
            case RandomSelectionType.SemiRandom:
                return HandleSemiRandomSelection();
            default:
                return randomSounds[0];
        }
    }

    /// <summary>
    /// Walks the list in order and wraps; with 3 entries the picks are 0, 1, 2, 0, and so on.
    /// </summary>
    private RandomSound HandleRoundRobinSelection()
    {
        RandomSound selected = randomSounds[currentRoundRobinIndex];
        currentRoundRobinIndex = (currentRoundRobinIndex + 1) % randomSounds.Count;
        return selected;
    }

    /// <summary>
    /// Plays every entry once per shuffled cycle before reshuffling. Edits to randomSounds only
    /// take effect at the next reshuffle, and a new cycle can begin with the clip that ended the
    /// last one.
    /// </summary>
    private RandomSound HandleSequentialSelection()
    {
        if (sequentialRandomSounds.Count == 0 || sequentialIndex >= sequentialRandomSounds.Count)
        {
            sequentialRandomSounds = new List<RandomSound>(randomSounds);
            Shuffle(sequentialRandomSounds);
            sequentialIndex = 0;
        }
        RandomSound selected = sequentialRandomSounds[sequentialIndex];
        sequentialIndex++;
        return selected;
    }

    /// <summary>
    /// Uniform pick that rejects a repeat of the previous index when there is more than one entry.
    /// The integer Random.Range excludes its maximum, so every index is reachable.
    /// </summary>
    private RandomSound HandleSemiRandomSelection()
    {
        int newIndex;
        do
        {
            newIndex = Random.Range(0, randomSounds.Count);
        } while (randomSounds.Count > 1 && newIndex == lastRandomIndex);
        lastRandomIndex = newIndex;
        return randomSounds[newIndex];
    }

    /// <summary>
    /// Fisher–Yates shuffle in place. Range(0, i + 1) makes j span 0..i inclusive, which gives each
    /// order equal odds.
    /// </summary>
    private void Shuffle(List<RandomSound> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    /// <summary>
    /// Pauses every source, including the left one of stereo pairs, without changing isActive.
    /// </summary>
    public void PauseSound()
    {
        foreach (var sound in activeSounds)
        {
            sound.source.Pause();
            if (sound is SoundInstanceStereoLocked stereoSource)
            {
                stereoSource.source_left.Pause();
            }
        }
    }

    /// <summary>
    /// Sounds out of range stay paused; OnEnterRange resumes them.
    /// </summary>
    public void UnPauseSound()
    {
        foreach (var sound in activeSounds)
        {
            if (!sound.isActive) continue;
            sound.source.UnPause();
            if (sound is SoundInstanceStereoLocked stereoSource)
            {
                stereoSource.source_left.UnPause();
            }
        }
    }

    /// <summary>
    /// Public entry point that stops and destroys every current sound.
    /// </summary>
    public void StopSound()
    {
        StopAllActiveSounds();
    }

    private void UpdateFalloff(float distance)
    {
        if (!UseBoxFalloff)
        {
            // InverseLerp with the arguments reversed maps max range to 0 and min range to 1. For
            // example, with max 10, min 5 and distance 7.5, falloff is 0.5.
            falloff = Mathf.InverseLerp(EffectiveMaxRange, EffectiveMinRange, distance);
        }
        else
        {
            falloff = CalculateBoxFalloff(playerCamera.position);
        }
    }
    
    /// <summary>
    /// Out-of-range one-shots count remainingTime down by deltaTime and are dropped when it runs
    /// out, so they finish on schedule while unheard. In-range sounds get volume from falloff and
    /// remaining time from the source position.
    /// </summary>
    private void UpdateSoundEmitter()
    {
        List<SoundInstance> soundsToRemove = new List<SoundInstance>();
        bool anyActive = false;

        foreach (var sound in activeSounds)
        {
            if (!sound.isActive)
            {
                if (!sound.isLooping)
                {
                    sound.remainingTime -= Time.deltaTime;
                    if (sound.remainingTime <= 0)
                    {
                        soundsToRemove.Add(sound);
                    }
                }
                continue;
            }

            anyActive = true;

            // Update stereo locked sounds
            var stereoSource = sound as SoundInstanceStereoLocked;
            if (stereoSource != null)
            {
                // Pan follows camera yaw. At yaw 0 both sources are centered. At 90 degrees the
                // right-clip source pans to +1 and the left one to -1, and at 270 degrees they
                // swap.
                float xRotation = Mathf.Sin(MainCameraMover.instance.transform.eulerAngles.y * Mathf.Deg2Rad);
                stereoSource.source.panStereo = Mathf.Clamp(xRotation, -1f, 1f);
                stereoSource.source_left.panStereo = Mathf.Clamp(-xRotation, -1f, 1f);
                stereoSource.source.volume = falloff * sound.volume;
                stereoSource.source_left.volume = falloff * sound.volume;

                if (!sound.isLooping)
                {
                    // Remaining time is read back from the playback position so an exit from range
                    // can resume at the right point.
                    sound.remainingTime = sound.maxDuration - stereoSource.source.time;
                    stereoSource.remainingTimeLeft = sound.maxDuration - stereoSource.source_left.time;
                }
            }
            else
            {
                sound.source.volume = falloff * sound.volume;
                if (!sound.isLooping)
                {
                    sound.remainingTime = sound.maxDuration - sound.source.time;
                }
            }

            // Check for non-looping sounds that have finished playing
            if (!sound.isLooping && !sound.source.isPlaying)
            {
                soundsToRemove.Add(sound);
            }
        }

        // Removal happens after the loop because changing a List during foreach throws.
        foreach (var sound in soundsToRemove)
        {
            activeSounds.Remove(sound);
            CleanupSound(sound);
        }

        // isPlaying should be true if either:
        // 1. Any sounds are in range
        // 2. There are sounds active (including looping ones out of range)
        isPlaying = anyActive || activeSounds.Count > 0;
    }

    /// <summary>
    /// Sets isLooping from the emitter type and duration from clip.length, then adds and configures
    /// one or two sources. Volume starts unscaled; the next UpdateSoundEmitter applies falloff.
    /// </summary>
    private SoundInstance CreateAudioSource(SoundInstance sound)
    {
        bool audioSourceIsGlobal = CheckIsGlobal();
        bool trackLooping = emitterType == EmitterType.Looping || emitterType == EmitterType.Soundscape;
        sound.isLooping = trackLooping;
        sound.maxDuration = sound.clip.length;
        sound.remainingTime = sound.maxDuration;
        
        SoundInstanceStereoLocked stereoSource = sound as SoundInstanceStereoLocked;
        if (stereoSource != null)
        {
            stereoSource.source = gameObject.AddComponent<AudioSource>();
            stereoSource.source_left = gameObject.AddComponent<AudioSource>();
            
            // Configure both audio sources
            foreach (var source in new[] { stereoSource.source, stereoSource.source_left })
            {
                source.clip = source == stereoSource.source ? stereoSource.clip : stereoSource.clip_left;
                source.volume = sound.volume;
                source.spatialBlend = audioSourceIsGlobal ? 0f : 1f;
                source.loop = trackLooping;
                source.playOnAwake = true;
                source.outputAudioMixerGroup = audioMixerGroup;
                source.dopplerLevel = 0f;

                if (CheckRandomizePitch())
                {
                    source.pitch = 1f + Random.Range(-pitchRange, pitchRange);
                }
            }

            // Both sources get the same random start so the left and right clips stay aligned.
            if (trackLooping && randomizeStartTime)
            {
                float randomTime = Random.Range(0f, stereoSource.clip.length);
                stereoSource.source.time = randomTime;
                stereoSource.source_left.time = randomTime;
            }

            // Start playback on both
            stereoSource.source.Play();
            stereoSource.source_left.Play();
        }
        else
        {
            // Single audio source
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.dopplerLevel = 0f;
            sound.source.outputAudioMixerGroup = audioMixerGroup;
            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.spatialBlend = audioSourceIsGlobal ? 0f : 1f;
            sound.source.loop = trackLooping;
            sound.source.playOnAwake = true;

            if (CheckRandomizePitch())
            {
                sound.source.pitch = 1f + Random.Range(-pitchRange, pitchRange);
            }

            // Set random start time if enabled for looping clips
            if (trackLooping && randomizeStartTime)
            {
                sound.source.time = Random.Range(0f, sound.clip.length);
            }

            sound.source.Play();
        }

        // Sounds created out of range still start, but are paused at once, muted and marked
        // inactive, so OnEnterRange can resume them later.
        if (!wasInRange)
        {
            sound.source.Pause();
            sound.isActive = false;
            sound.source.volume = 0f;
            
            if (stereoSource != null)
            {
                stereoSource.source_left.Pause();
                stereoSource.source_left.volume = 0f;
            }
        }

        // The entry joins the list only after setup, so the out-of-range handling above never sees
        // a half-built sound.
        activeSounds.Add(sound);
        isPlaying = true;

        return sound;
    }

    /// <summary>
    /// Looping sources pause in place. One-shot sources keep running silently, and their remaining
    /// time is captured from the current position so UpdateSoundEmitter can count it down. Every
    /// source is muted either way.
    /// </summary>
    private void OnExitRange()
    {
        foreach (var sound in activeSounds)
        {
            sound.isActive = false;
            
            if (sound.isLooping)
            {
                sound.source.Pause();
                if (sound is SoundInstanceStereoLocked stereoSource)
                {
                    stereoSource.source_left.Pause();
                }
            }
            else
            {
                sound.remainingTime = sound.maxDuration - sound.source.time;
                if (sound is SoundInstanceStereoLocked stereoSource)
                {
                    stereoSource.remainingTimeLeft = sound.maxDuration - stereoSource.source_left.time;
                }
            }
            
            sound.source.volume = 0f;
            if (sound is SoundInstanceStereoLocked stereoSource2)
            {
                stereoSource2.source_left.volume = 0f;
            }
        }
    }

    /// <summary>
    /// Loops resume where they paused. One-shots seek to maxDuration minus remainingTime, so time
    /// spent out of range is skipped. For example, a 10 s clip left at 3 s with 4 s outside resumes
    /// at 7 s. Volume uses the falloff already computed this frame.
    /// </summary>
    private void OnEnterRange()
    {
        foreach (var sound in activeSounds)
        {
            sound.isActive = true;
            
            if (sound.isLooping)
            {
                sound.source.UnPause();
                if (sound is SoundInstanceStereoLocked stereoSource)
                {
                    stereoSource.source_left.UnPause();
                }
            }
            else
            {
                float targetTime = sound.maxDuration - sound.remainingTime;
                sound.source.time = Mathf.Clamp(targetTime, 0, sound.maxDuration);
                sound.source.UnPause();
                if (sound is SoundInstanceStereoLocked stereoSource)
                {
                    stereoSource.source_left.time = Mathf.Clamp(targetTime, 0, sound.maxDuration);
                    stereoSource.source_left.UnPause();
                }
            }
            
            sound.source.volume = falloff * sound.volume;
            if (sound is SoundInstanceStereoLocked stereoSource2)
            {
                stereoSource2.source_left.volume = falloff * sound.volume;
            }
        }
    }

    /// <summary>
    /// Stops, then destroys the components. A destroyed Unity object compares equal to null, which
    /// makes repeated cleanup harmless.
    /// </summary>
    private void CleanupSound(SoundInstance sound)
    {
        if (sound.source != null)
        {
            sound.source.Stop();
            Destroy(sound.source);
        }
        
        var stereoSource = sound as SoundInstanceStereoLocked;
        if (stereoSource != null && stereoSource.source_left != null)
        {
            stereoSource.source_left.Stop();
            Destroy(stereoSource.source_left);
        }
    }
    
    
    /// <summary>
    /// These predicates are named as strings in ShowIf/HideIf attributes, so renaming one silently
    /// breaks the inspector condition that uses it.
    /// </summary>
    private bool IsRandomEmitterType()
    {
        return emitterType == EmitterType.Random;
    }
    
    private bool IsNotRandomEmitterType()
    {
        return emitterType != EmitterType.Random;
    }
    
    private bool IsLoopingEmitterType()
    {
        return emitterType == EmitterType.Looping;
    }
    
    private bool IsSingleOrLoopingEmitterType()
    {
        return emitterType == EmitterType.Single || 
               emitterType == EmitterType.Looping;
    }
    
    private bool IsSoundscapeEmitterType()
    {
        return emitterType == EmitterType.Soundscape;
    }
    
    private bool IsNotSoundscapeOrLoopingEmitterType()
    {
        return emitterType != EmitterType.Soundscape && 
               emitterType != EmitterType.Looping;
    }

    private bool IsLoopingOrSoundscapeEmitterType()
    {
        return emitterType == EmitterType.Looping ||
               emitterType == EmitterType.Soundscape;
    }
    
    /// <summary>
    /// Inspector counterpart of CheckUseLockedStereoSound: it shows the option for non-Random
    /// emitters that are Soundscape or global.
    /// </summary>
    private bool ShouldShowUseLockedStereoSound()
    {
        return IsNotRandomEmitterType() && 
               (IsSoundscapeEmitterType() || isGlobal);
    }

    /// <summary>
    /// Soundscape forces 2D output whatever isGlobal holds.
    /// </summary>
    private bool CheckIsGlobal()
    {
        if (emitterType == EmitterType.Soundscape)
        {
            return true;
        }
        return isGlobal;
    }

    private bool CheckRandomizePitch()
    {
        return randomizePitch;
    }

    private bool CheckUseLockedStereoSound()
    {
        // Locked stereo needs 2D output and a non-Random type. Otherwise a stored true value is
        // ignored and the normal path plays.
        if (CheckIsGlobal() && useLockedStereoSound && emitterType != EmitterType.Random)
        {
            return true;
        }

        return false;
    }

    private bool CheckAutomaticallyPlayRandomSound()
    {
        return (emitterType == EmitterType.Random || emitterType == EmitterType.Single) && 
               AutomaticallyPlayRandomSound;
    }

    private bool CheckPlayOnAwake()
    {
        return (emitterType == EmitterType.Looping || 
                emitterType == EmitterType.Soundscape) && 
               playOnAwake;
    }
    
    
    /// <summary>
    /// Returns 1 inside the inner box and 0 outside the outer one. In the shell between, each axis
    /// gives its fraction of the way from the inner to the outer face, and the largest wins. For
    /// example, with half extents 1 and 1.25 and the camera 1.125 out on x, the result is 0.5.
    /// </summary>
    public float CalculateBoxFalloff(Vector3 position)
    {
        Vector3 emitterPos = transform.position + positionOffset;
        Vector3 innerBox = ScaledBoxMin * 0.5f;
        Vector3 outerBox = ScaledBoxMax * 0.5f;

        // With boxMaxOffset 0 the two boxes coincide, so one of these two returns always fires and
        // AxisFalloff never divides by zero.
        if (IsInsideBox(position, ScaledBoxMin))
        {
            return 1f;
        }
        if (!IsInsideBox(position, ScaledBoxMax))
        {
            return 0f;
        }

        float xFalloff = AxisFalloff(position.x, emitterPos.x, innerBox.x, outerBox.x);
        float yFalloff = AxisFalloff(position.y, emitterPos.y, innerBox.y, outerBox.y);
        float zFalloff = AxisFalloff(position.z, emitterPos.z, innerBox.z, outerBox.z);

        return 1f - Mathf.Max(xFalloff, yFalloff, zFalloff);
    }

    /// <summary>
    /// Takes full sizes and halves them. The box is axis-aligned in world space, so object rotation
    /// is ignored, and points on a face count as inside.
    /// </summary>
    private bool IsInsideBox(Vector3 position, Vector3 bounds)
    {
        Vector3 relativePos = position - (transform.position + positionOffset);
        return Mathf.Abs(relativePos.x) <= bounds.x * 0.5f &&
               Mathf.Abs(relativePos.y) <= bounds.y * 0.5f &&
               Mathf.Abs(relativePos.z) <= bounds.z * 0.5f;
    }

    private float AxisFalloff(float pos, float center, float inner, float outer)
    {
        // Gives 0 at the inner face and 1 at the outer face, clamped. Axes still within the inner
        // extent yield 0.
        return Mathf.Clamp01((Mathf.Abs(pos - center) - inner) / (outer - inner));
    }

    /// <summary>
    /// Drawn only while the object is selected. Yellow marks the full-volume region and red marks
    /// the audible limit.
    /// </summary>
    private void DrawRangeGizmos()
    {
        if (UseBoxFalloff)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position + positionOffset, ScaledBoxMin);
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.position + positionOffset, ScaledBoxMax);
        }
        else
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position + positionOffset, EffectiveMaxRange);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position + positionOffset, EffectiveMinRange);
        }
    }

    private static GUIStyle CreateLabelStyle()
    {
        return new GUIStyle
        {
            alignment = TextAnchor.MiddleCenter,
            fontStyle = FontStyle.Bold,
            fontSize = 16,
            normal = { textColor = Color.black, background = CreateBackgroundTexture(Color.white) }
        };
    }

    /// <summary>
    /// 1x1 texture. Apply uploads the pixel change to the GPU.
    /// </summary>
    private static Texture2D CreateBackgroundTexture(Color color)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, color);
        texture.Apply();
        return texture;
    }
    

    /// <summary>
    /// The serialized default is RoundRobin. A value outside these three makes SelectRandomSound
    /// return the first entry.
    /// </summary>
    public enum RandomSelectionType
    {
        SemiRandom,
        Sequential,
        RoundRobin
    }

    /// <summary>
    /// Serializable so the inspector can edit the randomSounds list.
    /// </summary>
    [Serializable]
    public class RandomSound
    {
        public AudioClip clip;
        [Range(0, 1)]
        public float volume = 1;
    }

    /// <summary>
    /// Per-play bookkeeping. remainingTime and maxDuration matter only for one-shots, and isActive
    /// is false while the player is out of range.
    /// </summary>
    public class SoundInstance
    {
        public AudioSource source;
        public AudioClip clip;
        public float volume;
        public bool isLooping;
        public float remainingTime;
        public float maxDuration;
        public bool isActive = true;
    }

    /// <summary>
    /// The inherited source and clip hold the right-hand side. These fields hold the left-hand
    /// source, clip and remaining time.
    /// </summary>
    public class SoundInstanceStereoLocked : SoundInstance
    {
        public AudioSource source_left;
        public AudioClip clip_left;
        public float remainingTimeLeft;
    }
}
