// Stand-in for UnityEngine.Audio's AudioMixer and AudioMixerGroup: a mixer keeps the float parameters set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        // An exposed parameter is one that has been set; GetFloat fails for any other, as for an unexposed one.
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
    }
}
