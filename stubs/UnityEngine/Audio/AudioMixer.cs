// Stand-in for UnityEngine.Audio.AudioMixer: keeps the values of its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    /// <summary>
    /// Accepts any parameter name; Unity's returns false for unexposed ones.
    /// </summary>
    public class AudioMixer : Object
    {
        internal AudioMixer() { }

        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
