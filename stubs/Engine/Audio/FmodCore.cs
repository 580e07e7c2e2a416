// Stand-in for FMOD's low-level API types the game reads: results, vectors, 3D attributes, GUIDs and the core system.
using System;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_EVENT_NOTFOUND,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }

    public struct GUID : IEquatable<GUID>
    {
        public int Data1;
        public int Data2;
        public int Data3;
        public int Data4;

        public GUID(Guid guid)
        {
            byte[] b = guid.ToByteArray();
            Data1 = BitConverter.ToInt32(b, 0);
            Data2 = BitConverter.ToInt32(b, 4);
            Data3 = BitConverter.ToInt32(b, 8);
            Data4 = BitConverter.ToInt32(b, 12);
        }

        public bool IsNull => Data1 == 0 && Data2 == 0 && Data3 == 0 && Data4 == 0;

        public Guid ToSystemGuid()
        {
            byte[] b = new byte[16];
            BitConverter.GetBytes(Data1).CopyTo(b, 0);
            BitConverter.GetBytes(Data2).CopyTo(b, 4);
            BitConverter.GetBytes(Data3).CopyTo(b, 8);
            BitConverter.GetBytes(Data4).CopyTo(b, 12);
            return new Guid(b);
        }

        public bool Equals(GUID other) => Data1 == other.Data1 && Data2 == other.Data2 && Data3 == other.Data3 && Data4 == other.Data4;
        public override bool Equals(object obj) => obj is GUID g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Data1, Data2, Data3, Data4);
        public override string ToString() => ToSystemGuid().ToString("B");
    }

    // The core (low-level) system: channel counts come from the live event instances, the listener from the Studio system.
    public struct System
    {
        public IntPtr handle;

        public System(IntPtr ptr) { handle = ptr; }

        public RESULT getChannelsPlaying(out int channels, out int realchannels)
        {
            // This gives the number of playing, unpaused event instances and reports real channels
            // as the same number. FMOD counts mixed channels and reports only the non-virtual ones
            // as real.
            channels = FMOD.Studio.FmodState.PlayingCount();
            realchannels = channels;
            return RESULT.OK;
        }

        public RESULT getChannelsPlaying(out int channels)
        {
            channels = FMOD.Studio.FmodState.PlayingCount();
            return RESULT.OK;
        }

        public RESULT get3DListenerAttributes(int listener, out VECTOR pos, out VECTOR vel, out VECTOR forward, out VECTOR up)
        {
            // The listener index is ignored, so every index reads the one stored listener, unlike
            // FMOD, which keeps one per index.
            ATTRIBUTES_3D a = FMOD.Studio.FmodState.Listener;
            pos = a.position;
            vel = a.velocity;
            forward = a.forward;
            up = a.up;
            return RESULT.OK;
        }
    }
}
