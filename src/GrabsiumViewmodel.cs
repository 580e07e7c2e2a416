/*
 * Plays a hand viewmodel one frame at a time for a controller. Each unpaused Step fires any action
 * frame, sends the frame texture (the skin replacement if one exists) to the controller for this
 * hand, and advances the index. At a clip's end it loops, asks the subclass for the next clip, or
 * finishes the viewmodel. Loading a clip picks it by index, refreshes skin frames, fixes the
 * direction and viewbob, and restarts FMOD audio at the matching point. Subclasses supply input
 * handling and next-clip choice, and can hook OnAdd and OnRemove.
 */
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using System;
using UnityEngine;

public abstract class GrabsiumViewmodel
{
    public GrabsiumViewmodelController controller;
    public ViewmodelCollection viewmodel;
    public int currentAnimationIndex;
    public int currentFrameIndex;
    public bool reversed;
    /// <summary>
    /// Direction at the end of the previous Step. A mismatch on the next Step means the direction
    /// flipped, so the audio is restarted from the current frame.
    /// </summary>
    private bool storedReversed;
    public ViewmodelAnimation anim;
    /// <summary>
    /// Replacement frames for the current clip from the equipped skin, or null when the skin has no
    /// usable entry at this index. Only RefreshSkinData sets it.
    /// </summary>
    public Texture2D[] currentSkinAnimation;
    public HandType hand;
    public ViewmodelInput storedInput;
    public Interactable activeInteractable;

    public int keyNum;
    public GameObject audioObj;
    /// <summary>
    /// FMOD event for the current clip. InitializeAudio stops and releases it before creating a new
    /// one.
    /// </summary>
    [HideInInspector] public EventInstance audioInstance;

    public bool paused;
    /// <summary>
    /// Guards the lazy first load so it runs once. Later clip changes go through
    /// UpdateAnimationIndex.
    /// </summary>
    private bool isInitialized;
    public ViewmodelAnimationSkin animationSkin;

    public bool IsAnimationReady => anim != null && anim.animationFrames != null && anim.animationFrames.Length > 0;
    public GrabsiumViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand, int keyNum = 0)
    {
        this.controller = controller;
        this.viewmodel = viewmodel;
        this.hand = hand;
        this.keyNum = keyNum;

        // OnAdd runs before the skin lookup and the clip load. If an override calls
        // UpdateAnimationIndex with a nonzero index, anim is already set and
        // EnsureAnimationInitialized does nothing.
        OnAdd();

        var skin = GrabsiumViewmodelController.Instance.GetAnimationSkin(viewmodel.viewmodelIndex);
        if (skin != null)
        {
            animationSkin = skin;
        }

        EnsureAnimationInitialized();
    }

    private void EnsureAnimationInitialized()
    {
        // Loads only when no clip is loaded yet and the collection has at least one animation. It
        // uses currentAnimationIndex, which is 0 unless something changed it.
        if (anim == null && !isInitialized && viewmodel != null && viewmodel.animations != null && viewmodel.animations.Length > 0)
        {
            InitializeAnimation();
            isInitialized = true;
        }
    }

    public bool canInteract = true;
    public virtual void Step()
    {
        EnsureAnimationInitialized();
        // noSkin ends up true when currentSkinAnimation is set, and then it selects the skin frame
        // below.
        bool noSkin = false;

        if (currentSkinAnimation != null)
            noSkin = true;

        if (FailsafeCheck())
            return;

        if (paused)
            return;

        // The action frame fires before the frame is drawn and before the index moves. It triggers
        // on the Step where currentFrameIndex equals actionFrameIndex.
        actionFrameType actionFrame = CheckForInteractionFrame();

        //Check For If we're doing an action
        if (actionFrame != actionFrameType.none)
        {
            TriggerActionFrame(actionFrame);
        }

        if (currentFrameIndex >= 0 && currentFrameIndex < anim.animationFrames.Length)
        {
            Texture2D textureToUse;

            // A skin array may be shorter than the base clip. With 6 skin frames on an 8-frame
            // clip, frames 6 and 7 fall back to the base textures.
            if (noSkin && currentFrameIndex < currentSkinAnimation.Length)
            {
                textureToUse = currentSkinAnimation[currentFrameIndex];
            }
            else
            {
                textureToUse = anim.animationFrames[currentFrameIndex];
            }

            controller.SetHandSprite(textureToUse, hand);
        }
        else
        {
            // An out-of-range index snaps to the start of the current direction: the last frame
            // when reversed, frame 0 otherwise. Nothing is drawn on this Step.
            currentFrameIndex = reversed ? anim.animationFrames.Length - 1 : 0;
        }

        if (reversed != storedReversed)
        {
            if (anim != null)
            {
                InitializeAudio(anim, currentFrameIndex);
            }
        }

        // With an 8-frame clip, going forward from index 7 gives 8 and going reversed from index 0
        // gives -1. Both count as the end of the clip.
        int nextFrame = currentFrameIndex + (reversed ? -1 : 1);

        if (nextFrame > anim.animationFrames.Length - 1 || nextFrame < 0)
        {
            if (anim.loop)
            {
                currentFrameIndex = reversed ? anim.animationFrames.Length - 1 : 0;
                InitializeAudio(anim, currentFrameIndex);
                // A looping clip resets its index and restarts its sound, then still calls
                // RequestNextAnimation with the current index so the subclass can switch clips.
                RequestNextAnimation(currentAnimationIndex);
            }
            else
            {
                ViewmodelAnimation current = viewmodel.animations[currentAnimationIndex];
                // In reverse, the entrance clip is the one that ends the viewmodel, because it
                // plays backwards as an exit.
                bool isExitAnim = reversed ? current.isEntranceAnimation : current.isExitAnimation;
                if (isExitAnim)
                {
                    FinishViewmodel();
                }
                else
                {
                    RequestNextAnimation(currentAnimationIndex);
                }
            }
        }
        else
        {
            currentFrameIndex = nextFrame;
        }

        storedReversed = reversed;
    }


    public void PauseViewmodel() { paused = true; }
    public void UnPauseViewmodel() { paused = false; }
    public void FinishViewmodel()
    {
        // OnRemove runs before the controller moves on to the next viewmodel for this hand.
        OnRemove();
        controller.PlayNextViewmodel(viewmodel, hand);
    }

    private void InitializeAudio(ViewmodelAnimation anim, int startFrame = 0)
    {
        if (!anim.hasSound)
        {
            return;
        }

        if (audioInstance.isValid())
        {
            audioInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            audioInstance.release();
        }

        EventReference sound;

        // Reversed playback has sound only with a custom reverse event. Otherwise it returns
        // silent, and the previous instance is already stopped.
        if (!anim.customReverseSoundEvent.IsNull && reversed)
        {
            sound = anim.customReverseSoundEvent;
        }
        else if (reversed)
        {
            return; // Skip sound if reversed and no custom reverse sound
        }
        else
        {
            sound = anim.viewmodelSoundEvent;
        }

        audioInstance = AudioManager.CreateEventInstance(sound);

        // Example: frame 2 of 8 gives 0.25. For a 2000 ms event that seeks to 0.5 s going forward,
        // or 1.5 s in reverse.
        float frameRatio = (float)currentFrameIndex / anim.animationFrames.Length;
        float audioTimeSec;

        EventDescription eventDescription = new();
        // Get the event length in milliseconds
        float audioLengthSec = 0;
        // If the description lookup fails, the length stays 0 and playback starts at the
        // beginning.
        if (AudioManager.GetEventDescription(sound, out eventDescription))
        {
            eventDescription.getLength(out int lengthMs);
            audioLengthSec = lengthMs * 0.001f;
        }

        // Set audioTime based on direction
        if (!reversed)
        {
            audioTimeSec = frameRatio * audioLengthSec;
        }
        else
        {
            audioTimeSec = (1f - frameRatio) * audioLengthSec;
        }

        PlaySound(audioInstance, anim.soundVolume, audioTimeSec);
    }
    private void RefreshSkinData()
    {
        // The skin applies only when it has a replacement at this same clip index with at least
        // one frame. Otherwise Step uses the base frames.
        if (animationSkin != null && animationSkin.animationReplacements != null &&
            currentAnimationIndex < animationSkin.animationReplacements.Length &&
            animationSkin.animationReplacements[currentAnimationIndex].frames != null &&
            animationSkin.animationReplacements[currentAnimationIndex].frames.Length > 0)
        {
            currentSkinAnimation = animationSkin.animationReplacements[currentAnimationIndex].frames;
        }
        else
        {
            currentSkinAnimation = null;
        }
    }

    private void InitializeAnimation()
    {
        if (viewmodel == null || viewmodel.animations == null || currentAnimationIndex >= viewmodel.animations.Length)
        {
            Debug.LogError("Cannot initialize animation: Invalid viewmodel or animation index");
            return;
        }

        anim = viewmodel.animations[currentAnimationIndex];
        RefreshSkinData();

        // A clip that cannot reverse always plays forward, so a reverse request is dropped on
        // load.
        if (!anim.reverseable)
        {
            reversed = false;
        }

        if (reversed)
        {
            currentFrameIndex = anim.animationFrames.Length - 1;
        }
        else
        {
            currentFrameIndex = 0;
        }

        if (anim.customViewbob)
        {
            controller.UpdateViewbobData(hand, viewmodel.animations[currentAnimationIndex].viewbobSettings);
        }
        else
        {
            // Passing null viewbob data to the controller covers clips without custom viewbob
            // settings.
            controller.UpdateViewbobData(hand, null);
        }

        InitializeAudio(anim);
    }
    private bool FailsafeCheck()
    {
        if (controller == null)
        {
            ErrorLog.Log("ViewmodelType did not have a controller assigned",false);
            return true;
        }
        if (viewmodel == null)
        {
            ErrorLog.Log("ViewmodelType did not have a viewmodel sciptableObject assigned", false);
            return true;
        }
        // Only the upper bound of the index is checked here.
        if (currentAnimationIndex > viewmodel.animations.Length - 1)
        {
            ErrorLog.Log("Tried to play an animation that was out of Index range", false);
            return true;
        }
        return false;
    }
    private actionFrameType CheckForInteractionFrame()
    {
        ViewmodelAnimation current = viewmodel.animations[currentAnimationIndex];
        if (current.actionFrameIndex == currentFrameIndex)
        {
            return current.actionFrameType;
        }


        return actionFrameType.none;
    }

    public bool CheckIfKeynum(Interactable inter)
    {
        if (inter == null) return false;
        // Any nonzero key number marks the interactable as keyed.
        if (inter.GetKeyNum() != 0)
        {
            return true;
        }
        return false;
    }
    public void PlaySound(EventInstance eventInstance, float volune, float startTimeSeconds = 0f)
    {
        if (!eventInstance.isValid())
        {
            return;
        }

        // Seconds become rounded milliseconds for the FMOD timeline, so 1.5 s becomes 1500.
        int startTimeMs = Mathf.RoundToInt(startTimeSeconds * 1000f);
        eventInstance.setVolume(volune);
        eventInstance.setTimelinePosition(startTimeMs);
        eventInstance.start();
    }

    public virtual void TriggerActionFrame(actionFrameType type)
    {
        if (type == actionFrameType.interact)
        {
            if (activeInteractable != null)
            {

                // A keyed interactable sends lockedInteract for DCIV_Grab and interact for other
                // viewmodels, in either direction. An unkeyed one sends unInteract when reversed.
                if (CheckIfKeynum(activeInteractable))
                {
                    if (viewmodel.viewmodelID == Viewmodel.DCIV_Grab)
                    {
                        controller.TriggerActionFrame(actionFrameType.lockedInteract, activeInteractable);
                    }
                    else
                    {
                        controller.TriggerActionFrame(type, activeInteractable);
                    }
                }
                else if (reversed)
                {
                    controller.TriggerActionFrame(actionFrameType.unInteract, activeInteractable);
                }
                else
                {
                    controller.TriggerActionFrame(type, activeInteractable);
                }
            }
            else
            {
                Debug.LogError("Couldn't trigger action as the viewmodel doesn't have an Interactable assigned");
            }
        }
        else if (type == actionFrameType.ability)
        {
            // Abilities are forwarded even when activeInteractable is null.
            controller.TriggerActionFrame(type, activeInteractable);
            Debug.Log("Ability Triggered");
        }
    }

    public abstract void RecieveInput(ViewmodelInput input);
    public abstract void RequestNextAnimation(int animIndex);

    public virtual void OnRemove() { }

    public virtual void OnAdd() { }
    public void UpdateAnimationIndex(int animationIndex)
    {
        // Requesting the clip already playing does nothing, so it does not restart it or its
        // audio.
        if (animationIndex != currentAnimationIndex)
        {
            currentAnimationIndex = animationIndex;
            InitializeAnimation();
        }
    }


    public void UpdateAnimationSkin()
    {
        // Get the currently equipped skin from controller
        var skin = GrabsiumViewmodelController.Instance.GetAnimationSkin(viewmodel.viewmodelIndex);

        // A returned skin whose viewmodelIndex differs from this viewmodel's leaves the current
        // skin unchanged.
        if (skin != null && skin.viewmodelIndex == viewmodel.viewmodelIndex)
        {
            animationSkin = skin;
            RefreshSkinData();
        }
        else if (skin == null)
        {
            // Clear skin if none is found
            animationSkin = null;
            RefreshSkinData();
        }
    }
}
