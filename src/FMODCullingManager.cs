using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Centralized manager that optimizes emitter updates across all FMODEmitterCulling instances.
/// Staggers distance checks across frames to reduce overhead.
/// </summary>
public class FMODCullingManager : MonoBehaviour
{
   
    /// <summary>
    /// Persists across frames, so each batch continues where the last one stopped.
    /// </summary>
    private int currentIndex = 0;
    private float lastUpdateTime = 0f;

    // Reused lists
    private List<FMODEmitterCulling> candidateEmitters = new();

    private void Update()
    {
        if (FMODEmitterCulling.allEmitters.Count == 0)
            return;

        // Only the first emitter's settings govern intervals, batch size and limits for all
        // emitters.
        CullingSettings settings = FMODEmitterCulling.allEmitters[0].settings;

        // With 40 emitters, 10 per batch and a 0.1 s interval, a full pass takes 0.4 s.
        if (Time.time - lastUpdateTime < settings.updateInterval)
            return;

        lastUpdateTime = Time.time;

        // Process a batch of emitters this frame
        for (int i = 0, count = FMODEmitterCulling.allEmitters.Count; i < settings.maxProcessedPerFrame && count > 0; i++)
        {
            // Wrap around
            if (currentIndex >= count)
            {
                // Instance limiting runs only when a full pass wraps around.
                currentIndex = 0;

                // At end of cycle, check if we need to stop excess audio
                if (settings.maxInstances > 0)
                {
                    ManageInstanceLimiting(settings);
                }
            }

            var emitter = FMODEmitterCulling.allEmitters[currentIndex];
            if (emitter != null && emitter.enabled)
            {
                emitter.UpdateCulling();
                // With no instance limit, every emitter in range plays.
                if (settings.maxInstances == 0 && emitter.shouldPlay)
                    emitter.PlayAudio();
            }

            currentIndex++;
        }
    }

    /// <summary>
    /// Manages maximum instance count by stopping lowest-priority audio when limit is exceeded.
    /// </summary>
    private void ManageInstanceLimiting(CullingSettings settings)
    {
        // First, handle alwaysPlay emitters - ensure they're all playing
        candidateEmitters.Clear();
        int alwaysPlayCount = 0;
        foreach (var emitter in FMODEmitterCulling.allEmitters)
        {
            // Destroyed or disabled emitters are skipped and take no slot.
            if (emitter == null || !emitter.enabled) continue;

            // Always-play emitters should always be playing if in range
            if (emitter.alwaysPlay && emitter.shouldPlay)
            {
                // Always-play emitters start regardless of the limit but still use up slots.
                if (!emitter.isPlaying)
                    emitter.PlayAudio();
                alwaysPlayCount++;
            }
            // Regular emitters that should be playing go to candidates
            else if (emitter.shouldPlay)
            {
                candidateEmitters.Add(emitter);
            }
        }

        // Example: maxInstances 16, buffer 2 and 3 always-play emitters leave 11 slots for the
        // rest.
        int availableSlots = settings.maxInstances - settings.priorityBuffer - alwaysPlayCount;
        int currentPlaying = FMODEmitterCulling.playingEmitters.Count - alwaysPlayCount;

        // If we're way over capacity, stop non-alwaysPlay emitters
        if (availableSlots <= 0)
        {
            // Stop all non-alwaysPlay emitters
            for (int i = FMODEmitterCulling.playingEmitters.Count - 1; i >= 0; i--)
            {
                var emitter = FMODEmitterCulling.playingEmitters[i];
                if (!emitter.alwaysPlay)
                {
                    emitter.StopAudio();
                }
            }
            // Returns before any candidate is started.
            return;
        }

        // Sort candidates by priority
        candidateEmitters.Sort((a, b) => b.GetPriorityScore().CompareTo(a.GetPriorityScore()));

        // First, stop excess currently playing audio (non-alwaysPlay only)
        if (currentPlaying > availableSlots)
        {
            // Sorted lowest priority first, so those are stopped first.
            List<FMODEmitterCulling> toStop = new List<FMODEmitterCulling>();
            foreach (var emitter in FMODEmitterCulling.playingEmitters)
            {
                if (!emitter.alwaysPlay)
                    toStop.Add(emitter);
            }

            // Sort ascending to get lowest priority first
            toStop.Sort((a, b) => a.GetPriorityScore().CompareTo(b.GetPriorityScore()));

            // With 13 others playing and 11 slots, the two lowest are stopped.
            int excessCount = currentPlaying - availableSlots;
            for (int i = 0; i < excessCount && i < toStop.Count; i++)
            {
                toStop[i].StopAudio();
            }
        }

        // Then, start audio to fill remaining slots (non-alwaysPlay only)
        int nonAlwaysPlaying = 0;
        // Counted again after the stops rather than reusing currentPlaying.
        foreach (var emitter in FMODEmitterCulling.playingEmitters)
        {
            if (!emitter.alwaysPlay)
                nonAlwaysPlaying++;
        }

        int slotsToFill = availableSlots - nonAlwaysPlaying;
        // Candidates are sorted highest priority first. Ones already playing are counted above and
        // do not use a slot here.
        for (int i = 0; i < candidateEmitters.Count && slotsToFill > 0; i++)
        {
            var emitter = candidateEmitters[i];
            if (!emitter.isPlaying)
            {
                emitter.PlayAudio();
                slotsToFill--;
            }
        }
    }

}
