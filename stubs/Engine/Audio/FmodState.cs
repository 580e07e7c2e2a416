// Stand-in for the FMOD Studio runtime's bookkeeping: the known events, live instances, buses, banks, global parameters and listener, advanced once per frame.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace FMOD.Studio
{
    internal class EventData
    {
        public IntPtr Handle;
        public string Path;
        public GUID Id;
        public int LengthMs;
        public bool Is3D = true;
        public bool Looping;
        public float MinDistance = 1f;
        public float MaxDistance = 20f;
        public string Bank = "Master";
        public string Bus = "bus:/";
        public readonly List<InstanceData> Instances = new List<InstanceData>();
    }

    internal class InstanceData
    {
        public IntPtr Handle;
        public EventData Event;
        public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
        public bool Paused;
        public bool Released;
        public float Volume = 1f;
        public float Pitch = 1f;
        public float TimelineMs;
        public ATTRIBUTES_3D Attributes = FmodState.DefaultAttributes();
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        public Transform AttachedTo;
    }

    internal class BusData
    {
        public IntPtr Handle;
        public string Path;
        public float Volume = 1f;
        public bool Paused;
    }

    internal static class FmodState
    {
        static long nextHandle = 1;
        public static readonly Dictionary<IntPtr, EventData> Events = new Dictionary<IntPtr, EventData>();
        public static readonly Dictionary<GUID, EventData> EventsById = new Dictionary<GUID, EventData>();
        public static readonly Dictionary<string, EventData> EventsByPath = new Dictionary<string, EventData>();
        public static readonly Dictionary<IntPtr, InstanceData> Instances = new Dictionary<IntPtr, InstanceData>();
        public static readonly Dictionary<string, BusData> Buses = new Dictionary<string, BusData>();
        public static readonly Dictionary<IntPtr, BusData> BusesByHandle = new Dictionary<IntPtr, BusData>();
        public static readonly Dictionary<string, IntPtr> Banks = new Dictionary<string, IntPtr>();
        public static readonly Dictionary<string, float> Globals = new Dictionary<string, float>();
        public static ATTRIBUTES_3D Listener = DefaultAttributes();
        static bool hooked;

        static FmodState()
        {
            Banks["Master"] = NewHandle();
        }

        public static IntPtr NewHandle() => new IntPtr(nextHandle++);

        public static ATTRIBUTES_3D DefaultAttributes() => new ATTRIBUTES_3D
        {
            forward = new VECTOR { z = 1f },
            up = new VECTOR { y = 1f },
        };

        // A GUID made from the path, so the same path always names the same event.
        public static GUID GuidForPath(string path)
        {
            // FMOD takes event GUIDs from the Studio project's banks. Here they are derived from
            // the path, so a given path gives the same GUID on every run.
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(path));
            return new GUID(new Guid(hash));
        }

        public static EventData Define(string path, GUID id)
        {
            if (id.IsNull) id = GuidForPath(path);
            if (EventsById.TryGetValue(id, out EventData known))
            {
                // An event first met by GUID alone takes its path when one is given.
                if (path != null && known.Path == id.ToString())
                {
                    EventsByPath.Remove(known.Path);
                    known.Path = path;
                    EventsByPath[path] = known;
                }
                return known;
            }
            if (path == null) path = id.ToString();
            var e = new EventData { Handle = NewHandle(), Path = path, Id = id };
            Events[e.Handle] = e;
            EventsById[id] = e;
            EventsByPath[path] = e;
            return e;
        }

        public static InstanceData Instance(IntPtr handle) =>
            handle != IntPtr.Zero && Instances.TryGetValue(handle, out InstanceData d) ? d : null;

        public static InstanceData Create(EventData e)
        {
            Hook();
            var d = new InstanceData { Handle = NewHandle(), Event = e };
            Instances[d.Handle] = d;
            e.Instances.Add(d);
            return d;
        }

        public static void Remove(InstanceData d)
        {
            Instances.Remove(d.Handle);
            d.Event.Instances.Remove(d);
        }

        public static void Stop(InstanceData d)
        {
            d.State = PLAYBACK_STATE.STOPPED;
            d.TimelineMs = 0f;
            if (d.Released) Remove(d);
        }

        public static BusData Bus(string path)
        {
            if (!Buses.TryGetValue(path, out BusData b))
            {
                b = new BusData { Handle = NewHandle(), Path = path };
                Buses[path] = b;
                BusesByHandle[b.Handle] = b;
            }
            return b;
        }

        // An event routed to this bus or to a bus under it.
        public static bool Routes(BusData bus, EventData e) =>
            bus.Path == "bus:/" || e.Bus == bus.Path || e.Bus.StartsWith(bus.Path + "/");

        static bool PausedByBus(EventData e)
        {
            foreach (BusData b in Buses.Values)
                if (b.Paused && Routes(b, e)) return true;
            return false;
        }

        public static int PlayingCount()
        {
            int n = 0;
            foreach (InstanceData d in Instances.Values)
                if (d.State == PLAYBACK_STATE.PLAYING && !d.Paused && !PausedByBus(d.Event)) n++;
            return n;
        }

        public static VECTOR ToVector(Vector3 v) => new VECTOR { x = v.x, y = v.y, z = v.z };

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.Tick += Update;
        }

        // One frame of the Studio update: attached instances follow their object; the timeline runs in real time;
        // an event with a length ends at its end unless it loops; a released event of unknown length ends one frame after it started.
        static void Update()
        {
            float dtMs = Time.unscaledDeltaTime * 1000f;
            foreach (InstanceData d in new List<InstanceData>(Instances.Values))
            {
                if (d.AttachedTo != null)
                {
                    d.Attributes.position = ToVector(d.AttachedTo.position);
                    d.Attributes.forward = ToVector(d.AttachedTo.forward);
                    d.Attributes.up = ToVector(d.AttachedTo.up);
                }
                if (d.State != PLAYBACK_STATE.PLAYING || d.Paused || PausedByBus(d.Event)) continue;
                if (d.Event.LengthMs == 0 && d.Released && d.TimelineMs > 0f) { Stop(d); continue; }
                d.TimelineMs += dtMs * d.Pitch;
                if (d.Event.LengthMs > 0 && !d.Event.Looping && d.TimelineMs >= d.Event.LengthMs) Stop(d);
                else if (d.Event.LengthMs > 0 && d.Event.Looping) d.TimelineMs %= d.Event.LengthMs;
            }
        }
    }
}
