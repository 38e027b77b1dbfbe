// Stand-in for UnityEngine.Animator: plays no animation; keeps its parameters (by the hash of their name) and layer weights.
// The clips' animation events are kept per trigger: setting the trigger calls each event's method, its time later,
// on the scripts of the animator's object (as the clip the trigger starts would). The events with no trigger are the
// entry state's clip: it starts again each time the object is turned on, dropping the events still to come.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        /// <summary>An animation event of the clip a trigger starts: the method called on the animator's object, its time after the trigger.</summary>
        [Serializable]
        public class ClipEvent
        {
            public string trigger, method;
            public float time;
        }

        private List<ClipEvent> _clipEvents = new List<ClipEvent>();
        private static readonly List<(Animator animator, float due, string method)> Due = new List<(Animator, float, string)>();

        static Animator()
        {
            Host.EndOfFrame += RunDueEvents;
            Host.ResetStatics += Due.Clear;
        }

        /// <summary>The host's part (the animator controller's clips): the clip that <paramref name="trigger"/> starts (null: the entry state's) calls <paramref name="method"/> after <paramref name="time"/> seconds.</summary>
        public void AddClipEvent(string trigger, float time, string method) =>
            _clipEvents.Add(new ClipEvent { trigger = trigger, time = time, method = method });

        private static void RunDueEvents()
        {
            foreach (var e in Due.Where(d => d.due <= Time.time).ToArray())
            {
                Due.Remove(e);
                if (e.animator.destroyed || !e.animator.isActiveAndEnabled) continue;
                foreach (Component c in e.animator.gameObject.ComponentList.ToArray())
                    if (c is MonoBehaviour mb && mb.Awoken && !mb.destroyed) mb.CallMessage(e.method);
            }
        }

        /// <summary>The hash Unity gives a parameter name: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name) => (int)Crc32.Of(Encoding.UTF8.GetBytes(name ?? ""));

        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void SetInteger(int id, int value) => _parameters[id] = value;

        /// <summary>Sets the trigger; with no state machine to consume it, it stays set.</summary>
        public void SetTrigger(int id)
        {
            _parameters[id] = true;
            Play(e => StringToHash(e.trigger) == id);
        }

        /// <summary>The object is turned on: the animator starts again from its entry state and plays its clip.</summary>
        internal void Enter()
        {
            Due.RemoveAll(d => d.animator == this);
            Play(e => string.IsNullOrEmpty(e.trigger));
        }

        private void Play(Predicate<ClipEvent> clip)
        {
            foreach (ClipEvent e in _clipEvents)
                if (clip(e)) Due.Add((this, Time.time + e.time, e.method));
        }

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
