// Stand-in for the FMOD for Unity integration (FMODUnity): RuntimeManager, EventReference, RuntimeUtils and the emitter and listener components, kept in memory; no sound.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public GUID Guid;
        public string Path;

        public bool IsNull => Guid.IsNull;

        // A reference to the event at this path; the same path always gives the same GUID.
        public static EventReference Find(string path) => new EventReference { Guid = FmodState.Define(path, default).Id, Path = path };

        public override string ToString() => $"{Guid} {Path}";
    }

    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string message) : base("[FMOD] Event not found: " + message) { }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 vec) => FmodState.ToVector(vec);

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
        {
            ATTRIBUTES_3D a = FmodState.DefaultAttributes();
            a.position = pos.ToFMODVector();
            return a;
        }

        public static ATTRIBUTES_3D To3DAttributes(this Transform transform) => new ATTRIBUTES_3D
        {
            position = transform.position.ToFMODVector(),
            forward = transform.forward.ToFMODVector(),
            up = transform.up.ToFMODVector(),
        };

        public static ATTRIBUTES_3D To3DAttributes(this GameObject go) => go.transform.To3DAttributes();
    }

    // Every event the game names by reference or path is taken as present in the banks; DefineEvent (stand-in only) gives one its length and routing.
    public static class RuntimeManager
    {
        /// <summary>
        /// Both systems are fixed handles that point at nothing, and every call on them goes to the
        /// in-memory state.
        /// </summary>
        public static FMOD.Studio.System StudioSystem => new FMOD.Studio.System(new IntPtr(1));
        public static FMOD.System CoreSystem => new FMOD.System(new IntPtr(1));

        static EventData Event(EventReference reference)
        {
            if (reference.IsNull) throw new EventNotFoundException(reference.ToString());
            return FmodState.Define(reference.Path, reference.Guid);
        }

        static EventData Event(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new EventNotFoundException("(empty path)");
            return FmodState.EventsByPath.TryGetValue(path, out EventData e) ? e : FmodState.Define(path, default);
        }

        public static EventDescription GetEventDescription(EventReference reference) => new EventDescription(Event(reference).Handle);

        public static EventInstance CreateInstance(EventReference reference) => new EventInstance(FmodState.Create(Event(reference)).Handle);
        public static EventInstance CreateInstance(string path) => new EventInstance(FmodState.Create(Event(path)).Handle);

        public static void PlayOneShot(EventReference reference, Vector3 position = new Vector3()) => PlayOneShot(CreateInstance(reference), position);
        public static void PlayOneShot(string path, Vector3 position = new Vector3()) => PlayOneShot(CreateInstance(path), position);

        static void PlayOneShot(EventInstance instance, Vector3 position)
        {
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
        }

        public static void PlayOneShotAttached(EventReference reference, GameObject gameObject) => PlayOneShotAttached(CreateInstance(reference), gameObject);

        static void PlayOneShotAttached(EventInstance instance, GameObject gameObject)
        {
            AttachInstanceToGameObject(instance, gameObject);
            instance.start();
            instance.release();
        }

        // The instance follows the object's position each frame until detached or the object is destroyed.
        public static void AttachInstanceToGameObject(EventInstance instance, GameObject gameObject)
        {
            InstanceData d = FmodState.Instance(instance.handle);
            if (d == null) return;
            d.AttachedTo = gameObject.transform;
            d.Attributes = gameObject.To3DAttributes();
        }

        public static void DetachInstanceFromGameObject(EventInstance instance)
        {
            InstanceData d = FmodState.Instance(instance.handle);
            if (d != null) d.AttachedTo = null;
        }

        public static Bus GetBus(string path)
        {
            StudioSystem.getBus(path, out Bus bus);
            return bus;
        }

        // Bank names as the game passes them ("SFX_Generic"); the master bank is loaded from the start.
        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            // Any name is accepted and no file is read, whereas FMOD for Unity throws when a bank
            // cannot be loaded.
            if (!FmodState.Banks.ContainsKey(bankName)) FmodState.Banks[bankName] = FmodState.NewHandle();
        }

        public static void UnloadBank(string bankName) => FmodState.Banks.Remove(bankName);

        public static bool HasBankLoaded(string bankName) => FmodState.Banks.ContainsKey(bankName);
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        public bool AllowFadeout = true;
        EventInstance instance;
        Dictionary<string, float> parameters;

        public EventInstance EventInstance => instance;

        // A one-shot's earlier instance is released to play out; a looping event's instance is restarted.
        public void Play()
        {
            if (EventReference.IsNull) return;
            InstanceData old = FmodState.Instance(instance.handle);
            if (old != null && !old.Event.Looping)
            {
                instance.release();
                instance.clearHandle();
            }
            if (!instance.isValid()) instance = RuntimeManager.CreateInstance(EventReference);
            if (parameters != null)
                foreach (KeyValuePair<string, float> p in parameters) instance.setParameterByName(p.Key, p.Value);
            RuntimeManager.AttachInstanceToGameObject(instance, gameObject);
            instance.start();
        }

        public void Stop()
        {
            if (!instance.isValid()) return;
            instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
            instance.release();
            instance.clearHandle();
        }

        public bool IsPlaying()
        {
            if (!instance.isValid()) return false;
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            if (parameters == null) parameters = new Dictionary<string, float>();
            parameters[name] = value;
            if (instance.isValid()) instance.setParameterByName(name, value, ignoreseekspeed);
        }

        // A destroyed emitter lets a one-shot play out and stops a looping event.
        void OnDestroy()
        {
            InstanceData d = FmodState.Instance(instance.handle);
            if (d == null) return;
            RuntimeManager.DetachInstanceFromGameObject(instance);
            if (d.Event.Looping) instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
            instance.clearHandle();
        }
    }

    // Sets the Studio listener to this object's position and orientation each frame.
    public class StudioListener : MonoBehaviour
    {
        /// <summary>
        /// Velocity stays zero and listener 0 is always set. FMOD's component has a listener number
        /// and can take its velocity from a Rigidbody.
        /// </summary>
        void Update() => RuntimeManager.StudioSystem.setListenerAttributes(0, transform.To3DAttributes());
    }
}
