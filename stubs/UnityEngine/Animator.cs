// Stand-in for UnityEngine.Animator: plays no animation; keeps its parameters (by the hash of their name) and layer weights.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        /// <summary>The hash Unity gives a parameter name: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name) => (int)Crc32.Of(Encoding.UTF8.GetBytes(name ?? ""));

        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void SetInteger(int id, int value) => _parameters[id] = value;

        /// <summary>Sets the trigger; with no state machine to consume it, it stays set.</summary>
        public void SetTrigger(int id) => _parameters[id] = true;

        public bool GetBool(int id) => _parameters.TryGetValue(id, out object v) && v is bool b && b;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public float GetFloat(int id) => _parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public int GetInteger(int id) => _parameters.TryGetValue(id, out object v) && v is int i ? i : 0;
        public int GetInteger(string name) => GetInteger(StringToHash(name));

        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => _layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;
    }
}
