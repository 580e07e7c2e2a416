// Stand-in for UnityEngine's AudioListener, AudioLowPassFilter, AudioReverbZone and AudioSettings: components that keep what is set on them.
namespace UnityEngine
{
    public class AudioListener : Behaviour { }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public enum AudioReverbPreset
    {
        Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar,
        CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe,
        Underwater, Drugged, Dizzy, Psychotic, User
    }

    public class AudioReverbZone : Behaviour
    {
        public float minDistance { get; set; } = 10f;
        public float maxDistance { get; set; } = 15f;
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.Generic;
    }

    public static class AudioSettings
    {
        /// <summary>
        /// This is always 48000 in this stub, whereas Unity reports the audio output's actual rate.
        /// </summary>
        public static int outputSampleRate => 48000;
    }
}
