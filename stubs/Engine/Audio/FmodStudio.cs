// Stand-in for the FMOD Studio API (FMOD.Studio): handles to events, instances, buses and banks whose state is kept in memory; no sound.
using System;
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public struct EventInstance
    {
        public IntPtr handle;

        public EventInstance(IntPtr ptr) { handle = ptr; }

        InstanceData Data => FmodState.Instance(handle);

        public bool isValid() => Data != null;
        public void clearHandle() { handle = IntPtr.Zero; }

        public RESULT start()
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            // The instance goes straight to PLAYING, whereas FMOD reports STARTING until its next
            // update.
            d.State = PLAYBACK_STATE.PLAYING;
            d.TimelineMs = 0f;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            // The mode is ignored: both modes stop at once and rewind the timeline, whereas FMOD
            // with ALLOWFADEOUT passes through STOPPING while the fade plays.
            FmodState.Stop(d);
            return RESULT.OK;
        }

        // Freed at once when stopped, otherwise once it stops.
        public RESULT release()
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.Released = true;
            if (d.State == PLAYBACK_STATE.STOPPED) FmodState.Remove(d);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            InstanceData d = Data;
            state = d?.State ?? PLAYBACK_STATE.STOPPED;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.Paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            InstanceData d = Data;
            paused = d?.Paused ?? false;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // Every parameter name is taken as defined by the event, starting at 0.
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            return getParameterByName(name, out value, out _);
        }

        public RESULT getParameterByName(string name, out float value, out float finalvalue)
        {
            InstanceData d = Data;
            value = 0f;
            if (d != null) d.Parameters.TryGetValue(name, out value);
            finalvalue = value;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.Volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            return getVolume(out volume, out _);
        }

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            InstanceData d = Data;
            volume = d?.Volume ?? 0f;
            // The final volume equals the set volume here, and the same holds for final pitch and
            // final parameter values. FMOD's final values include what buses, snapshots and
            // modulation add.
            finalvolume = volume;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPitch(float pitch)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.Pitch = pitch;
            return RESULT.OK;
        }

        public RESULT getPitch(out float pitch)
        {
            return getPitch(out pitch, out _);
        }

        public RESULT getPitch(out float pitch, out float finalpitch)
        {
            InstanceData d = Data;
            pitch = d?.Pitch ?? 0f;
            finalpitch = pitch;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setTimelinePosition(int position)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.TimelineMs = position;
            return RESULT.OK;
        }

        public RESULT getTimelinePosition(out int position)
        {
            InstanceData d = Data;
            position = d == null ? 0 : (int)d.TimelineMs;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            InstanceData d = Data;
            if (d == null) return RESULT.ERR_INVALID_HANDLE;
            d.Attributes = attributes;
            return RESULT.OK;
        }

        public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
        {
            InstanceData d = Data;
            attributes = d?.Attributes ?? default;
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT isVirtual(out bool virtualState)
        {
            // This is always false here, whereas FMOD reports true when the instance has been
            // virtualized.
            virtualState = false;
            return Data == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            InstanceData d = Data;
            description = new EventDescription(d?.Event.Handle ?? IntPtr.Zero);
            return d == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct EventDescription
    {
        public IntPtr handle;

        public EventDescription(IntPtr ptr) { handle = ptr; }

        EventData Data => handle != IntPtr.Zero && FmodState.Events.TryGetValue(handle, out EventData e) ? e : null;

        public bool isValid() => Data != null;

        // Length in milliseconds.
        public RESULT getLength(out int length)
        {
            EventData e = Data;
            length = e?.LengthMs ?? 0;
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT is3D(out bool is3D)
        {
            EventData e = Data;
            is3D = e?.Is3D ?? false;
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getMinMaxDistance(out float min, out float max)
        {
            EventData e = Data;
            min = e?.MinDistance ?? 0f;
            max = e?.MaxDistance ?? 0f;
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getInstanceCount(out int count)
        {
            EventData e = Data;
            count = e?.Instances.Count ?? 0;
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getInstanceList(out EventInstance[] array)
        {
            EventData e = Data;
            array = new EventInstance[e?.Instances.Count ?? 0];
            for (int i = 0; i < array.Length; i++) array[i] = new EventInstance(e.Instances[i].Handle);
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct Bus
    {
        public IntPtr handle;

        public Bus(IntPtr ptr) { handle = ptr; }

        BusData Data => handle != IntPtr.Zero && FmodState.BusesByHandle.TryGetValue(handle, out BusData b) ? b : null;

        public RESULT setVolume(float volume)
        {
            BusData b = Data;
            if (b == null) return RESULT.ERR_INVALID_HANDLE;
            b.Volume = volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            BusData b = Data;
            if (b == null) return RESULT.ERR_INVALID_HANDLE;
            b.Paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            BusData b = Data;
            paused = b?.Paused ?? false;
            return b == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct Bank
    {
        public IntPtr handle;

        public Bank(IntPtr ptr) { handle = ptr; }

        string Name
        {
            get
            {
                foreach (KeyValuePair<string, IntPtr> kv in FmodState.Banks)
                    if (kv.Value == handle) return kv.Key;
                return null;
            }
        }

        public RESULT getEventList(out EventDescription[] array)
        {
            string name = Name;
            var list = new List<EventDescription>();
            if (name != null)
                foreach (EventData e in FmodState.Events.Values)
                    if (e.Bank == name) list.Add(new EventDescription(e.Handle));
            array = list.ToArray();
            return name == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

    }

    // The Studio system: global parameters (every name is taken as defined, starting at 0), events by path or GUID, buses, banks, listener.
    public struct System
    {
        public IntPtr handle;

        public System(IntPtr ptr) { handle = ptr; }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            FmodState.Globals[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            return getParameterByName(name, out value, out _);
        }

        public RESULT getParameterByName(string name, out float value, out float finalvalue)
        {
            FmodState.Globals.TryGetValue(name, out value);
            finalvalue = value;
            return RESULT.OK;
        }

        // Finds an event the game has already named (by reference or path) or one defined by the host.
        public RESULT getEvent(string path, out EventDescription description)
        {
            EventData e = null;
            bool found = path != null && FmodState.EventsByPath.TryGetValue(path, out e);
            description = new EventDescription(found ? e.Handle : IntPtr.Zero);
            return found ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
        }

        // Any non-null GUID comes from an EventReference, so it names an event in the banks.
        public RESULT getEventByID(GUID id, out EventDescription description)
        {
            // An unknown GUID is defined on the spot, with the GUID's braced text as its path,
            // instead of failing as FMOD does for a GUID that is in no loaded bank.
            description = new EventDescription(id.IsNull ? IntPtr.Zero : FmodState.Define(null, id).Handle);
            return id.IsNull ? RESULT.ERR_EVENT_NOTFOUND : RESULT.OK;
        }

        public RESULT getBus(string path, out Bus bus)
        {
            // Any path gives a bus, created on first request, whereas FMOD returns an error for a
            // bus path that is not in the loaded banks.
            bus = new Bus(FmodState.Bus(path).Handle);
            return RESULT.OK;
        }

        public RESULT getBankList(out Bank[] array)
        {
            var list = new List<Bank>();
            foreach (IntPtr h in FmodState.Banks.Values) list.Add(new Bank(h));
            array = list.ToArray();
            return RESULT.OK;
        }

        public RESULT setListenerAttributes(int listener, ATTRIBUTES_3D attributes)
        {
            // The listener index is ignored because only one listener is kept.
            FmodState.Listener = attributes;
            return RESULT.OK;
        }

    }
}
