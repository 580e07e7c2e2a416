// Stand-in for UnityEngine's AudioClip: a silent clip with its sample count, channels and frequency.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        // A silent clip of the given size, as the asset loaders give.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        // The samples are silence.
        public bool GetData(float[] data, int offsetSamples)
        {
            System.Array.Clear(data);
            return true;
        }
    }
}
