/*
 * Static helpers over FMODUnity's RuntimeManager for one-shot playback, event instances, bus
 * pausing and volume, global parameters and 3D placement. CreateEventInstance records every
 * instance it makes in one shared list. CleanUpSpecific stops and releases one instance and drops
 * it from that list, and CleanUp stops and releases every valid instance in it, then empties it.
 * Methods that take an EventReference log a warning and return early when it is null.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AudioManager : MonoBehaviour {
    public const string GAMEPLAY_SFX_BUS = "bus:/SFX/Gameplay SFX";
    public const string GAMEPLAY_MUS_BUS = "bus:/MUS/Gameplay MUS";
    public const string GAMEPLAY_AMB_BUS = "bus:/AMB/Gameplay AMB";
    public const string LOOPING_MUS_BUS = "bus:/MUS/Looping MUS";

    /// <summary>
    /// Shared by all callers. An instance stays here until CleanUpSpecific or CleanUp removes it.
    /// </summary>
    private static List<EventInstance> eventInstances = new();

    public static void PlayOneShot(EventReference eventReference, Vector3 position) {
        if (eventReference.IsNull) {
            Debug.LogWarning("Sound was null skipping");
            return;
        }

        RuntimeManager.PlayOneShot(eventReference, position);
    }

    public static void PlayOneShot(EventReference eventReference) {
        if (eventReference.IsNull) {
            Debug.LogWarning("Sound was null skipping");
            return;
        }

        // With no position given, the sound plays at the world origin.
        RuntimeManager.PlayOneShot(eventReference, Vector3.zero);
    }

    public static void PlayOneShotPitched(EventReference eventReference, Vector3 position, float pitch) {
        if (eventReference.IsNull) {
            Debug.LogWarning("Sound was null skipping");
            return;
        }

        // The instance is tracked, placed, pitched and started. It is then released without
        // StopSound, so FMOD frees it once it finishes, and it leaves the list at once.
        var instance = CreateEventInstance(eventReference);
        SetEventInstancePos(instance, position);
        instance.setPitch(pitch);
        instance.start();
        CleanUpSpecific(instance, false);
    }

    public static void PlayOneShotAttached(EventReference eventReference, GameObject attachObject) {
        if (eventReference.IsNull) {
            Debug.LogWarning("Sound was null skipping");
            return;
        }

        if (attachObject == null) {
            Debug.LogWarning("Attach object is null");
            return;
        }

        RuntimeManager.PlayOneShotAttached(eventReference, attachObject);
    }

    public static EventInstance CreateEventInstance(EventReference eventReference) {
        if (eventReference.IsNull) {
            Debug.LogWarning("Event refrence is null ,Cant create event instance, There might be errors");
            // The default handle is not tracked and fails isValid, so SetEventInstancePos and
            // CleanUpSpecific skip their FMOD calls for it.
            return new EventInstance();
        }

        var instance = RuntimeManager.CreateInstance(eventReference);
        eventInstances.Add(instance);
        return instance;
    }

    /// <summary>
    /// USE WITH CAUTION!
    /// This function will apply pause to eeeeeevery bus and maybe that is not what you want.
    /// Since this also pause the eventsystem, events in the scene cant be paused after this is called once.
    /// </summary>
    public static void PauseSounds(bool isPaused) {
        // The master bus path is "bus:/", so every sound under it is paused or resumed.
        var masterBus = RuntimeManager.GetBus(GetFMODBusPath(FMODBusTypes.Master));
        masterBus.setPaused(isPaused);
    }

    public static void PauseForCutscene(bool isPaused) {
        // Only these four gameplay buses are paused, so events on any other bus, such as a
        // cutscene's own audio, keep playing.
        var sfxBus = RuntimeManager.GetBus(GAMEPLAY_SFX_BUS);
        var musicBus = RuntimeManager.GetBus(GAMEPLAY_MUS_BUS);
        var ambienceBus = RuntimeManager.GetBus(GAMEPLAY_AMB_BUS);
        var movementAudio = RuntimeManager.GetBus(LOOPING_MUS_BUS);
        sfxBus.setPaused(isPaused);
        musicBus.setPaused(isPaused);
        ambienceBus.setPaused(isPaused);
        movementAudio.setPaused(isPaused);
    }

    public static void SetFMODVolume(float volume, FMODBusTypes bus) {
        // Values above 1 are read as percentages, so 75 becomes 0.75, while 1 and below are used
        // as linear gain.
        if (volume > 1)
            volume /= 100;

        var busPath = GetFMODBusPath(bus);
        var fmodBus = RuntimeManager.GetBus(busPath);
        {
            // Zero or negative volumes are sent as 0.
            if (volume <= 0f) {
                fmodBus.setVolume(0f);
                return;
            }

            fmodBus.setVolume(volume);
        }
    }

    /// <summary>
    /// Maps the bus enum to its FMOD path. Any value not listed falls back to the master bus.
    /// </summary>
    private static string GetFMODBusPath(FMODBusTypes bus) {
        switch (bus) {
            case FMODBusTypes.Master:
                return "bus:/";
            case FMODBusTypes.Music:
                return "bus:/MUS";
            case FMODBusTypes.Sfx:
                return "bus:/SFX";
            case FMODBusTypes.Ambience:
                return "bus:/AMB";
        }

        return "bus:/";
    }

    public static void SetGlobalParameterValue(string parameterName, float value) {
        // The lookup comes first so a name that does not exist gets its own error before the set
        // is tried.
        if (RuntimeManager.StudioSystem.getParameterByName(parameterName, out _) != RESULT.OK) {
            Debug.LogError("Could not find the global fmod parameter: " + parameterName);
            return;
        }

        if (RuntimeManager.StudioSystem.setParameterByName(parameterName, value) != RESULT.OK) {
            Debug.LogError("There was an error while setting the global fmod parameter " + parameterName);
            return;
        }
    }

    public static float GetGlobalParameterValue(string parameterName) {
        // On failure it returns 0, which callers cannot tell apart from a real value of 0.
        if (RuntimeManager.StudioSystem.getParameterByName(parameterName, out float value) != RESULT.OK) {
            Debug.LogError("There was an error while getting the global FMOD parameter " + parameterName);
            return 0f;
        }

        return value;
    }

    public static void UpdateAudioVolume() {
        SetFMODVolume(GameSettings.optionsData.gameVolume, FMODBusTypes.Master);
    }

    /// <summary>
    /// Converts linear gain to decibels as 20 times log10, clamped to -80 to 0. For example 0.5
    /// gives about -6.02 dB, and 0 gives negative infinity, which clamps to -80.
    /// </summary>
    private static float Lin2dB(float linear) {
        return Mathf.Clamp(Mathf.Log10(linear) * 20f, -80f, 0f);
    }

    public static void CleanUp() {
        // Only valid handles are stopped and released, but the whole list is cleared, so stale
        // handles are dropped too.
        foreach (var ei in eventInstances) {
            if (ei.isValid()) {
                ei.stop(STOP_MODE.IMMEDIATE);
                ei.release();
            }
        }

        eventInstances.Clear();
    }

    public static Vector3 FmodToUnity(VECTOR vec) {
        return new Vector3(vec.x, vec.y, vec.z);
    }

    public static void AddInstance(EventInstance instance) {
        if (!instance.isValid()) return;
        // Adds the instance only if it is not already in the list. If the list were null, the
        // coalesce gives true and nothing is added.
        if (!(eventInstances?.Contains(instance) ?? true))
            eventInstances.Add(instance);
    }

    #region SETUP EVENTS

    /// <summary>
    /// Returns whether the instance was in the tracking list. With StopSound false the sound is
    /// released but plays on to its end. An invalid handle is still removed from the list.
    /// </summary>
    public static bool CleanUpSpecific(EventInstance eventInstance, bool StopSound = true) {
        if (eventInstance.isValid()) {
            if (StopSound) eventInstance.stop(STOP_MODE.IMMEDIATE);
            eventInstance.release();
        }

        return eventInstances.Remove(eventInstance);
    }

    public static void SetEventInstancePos(EventInstance instance, Vector3 pos) {
        if (!instance.isValid()) {
            Debug.LogWarning("The specified eventinstance is not valid");
            return;
        }

        // A Vector3 gives no orientation, so world forward and up are used. The Transform overload
        // takes the transform's own axes.
        ATTRIBUTES_3D attributes = Get3DAttributes(pos);
        instance.set3DAttributes(attributes);
    }

    public static void SetEventInstancePos(EventInstance instance, Transform Transform) {
        if (!instance.isValid()) {
            Debug.LogWarning("The specified eventinstance is not valid");
            return;
        }

        ATTRIBUTES_3D attributes = Get3DAttributes(Transform);
        instance.set3DAttributes(attributes);
    }

    public static bool GetEventDescription(EventReference reference, out EventDescription eventDescription) {
        // The out value is set to an empty description first, so callers hold an invalid one
        // whenever this returns false.
        eventDescription = new EventDescription();

        if (reference.IsNull) {
            Debug.LogWarning("EventReference is null.");
            return false;
        }

        FMOD.Studio.System system = RuntimeManager.StudioSystem;

        // The event is looked up by the reference's GUID, and a handle that is not valid counts as
        // a failure even when the result is OK.
        RESULT result = system.getEventByID(reference.Guid, out EventDescription description);
        if (result != RESULT.OK || !description.isValid()) {
            Debug.LogWarning($"Failed to get EventDescription for {reference.Guid.ToString()}. Error: {result}");
            return false;
        }

        eventDescription = description;
        return true;
    }

    public static bool HasParameter(EventInstance instance, string parameterName) {
        // Any result other than OK, including a missing parameter, gives false.
        RESULT result = instance.getParameterByName(parameterName, out _);
        if (result != RESULT.OK) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the lenght of the audio refrence, reference has to be a timeline event
    /// </summary>
    /// <param name="reference">Refrence</param>
    /// <param name="time">Time in seconds</param>
    /// <returns></returns>
    public static bool GetReferenceLenght(EventReference reference, out float time) {
        if (reference.IsNull) {
            Debug.LogWarning("Refrence is null");
            time = default;
            return false;
        }

        // An instance is created only to read its description. It is not started or released here,
        // so it stays in the tracking list until CleanUp.
        var instance = CreateEventInstance(reference);
        EventDescription eventDescription;
        instance.getDescription(out eventDescription);
        var eventLenght = 0;
        // FMOD gives the length in milliseconds, so 2500 becomes 2.5 seconds.
        if (eventDescription.getLength(out eventLenght) == RESULT.OK) {
            time = eventLenght * 0.001f;
            return true;
        }

        Debug.LogError("Could not find lenght. Refrence might not be a timeline ");
        time = default;
        return false;
    }

    #endregion

    #region INSTANCE ATTACHMENT

    /// <summary>
    /// This will attach a sound to a gameobject so it will follow it, must be started / stopped
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="Gameobject"></param>
    public static void AttachInstance(EventInstance instance, GameObject Gameobject) {
        // After attaching, FMOD keeps the instance's 3D position following the object. Starting
        // and stopping it is left to the caller.
        RuntimeManager.AttachInstanceToGameObject(instance, Gameobject);
    }

    public static void DetachInstance(EventInstance instance) {
        RuntimeManager.DetachInstanceFromGameObject(instance);
    }

    private static ATTRIBUTES_3D Get3DAttributes(Vector3 position) {
        return new ATTRIBUTES_3D {
            position = RuntimeUtils.ToFMODVector(position),
            forward = RuntimeUtils.ToFMODVector(Vector3.forward),
            up = RuntimeUtils.ToFMODVector(Vector3.up)
        };
    }

    private static ATTRIBUTES_3D Get3DAttributes(Transform newTransform) {
        return new ATTRIBUTES_3D {
            position = RuntimeUtils.ToFMODVector(newTransform.position),
            forward = RuntimeUtils.ToFMODVector(newTransform.forward),
            up = RuntimeUtils.ToFMODVector(newTransform.up)
        };
    }
    #endregion
}
