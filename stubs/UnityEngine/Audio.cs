// Stand-in for the engine's audio: AudioClip (a length) and AudioSource (a state holder that plays nothing).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>Seconds the clip lasts: its samples over its frequency (0 for a clip made without samples).</summary>
        public float length { get; internal set; }

        /// <summary>A clip of the given samples at the given rate: its length is their ratio, in seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Play marks the source playing until Stop, or, unless it loops, until its clip's length has passed in game time.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool _played;
        [NonSerialized] private float _startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>
        /// Counts scaled game time, so timeScale stretches clips here; real audio ignores
        /// timeScale.
        /// </summary>
        public bool isPlaying =>
            _played && clip != null && isActiveAndEnabled &&
            (loop || pitch == 0f || Time.time - _startedAt < clip.length / Math.Abs(pitch));

        public void Play()
        {
            _played = true;
            _startedAt = Time.time;
        }

        public void Stop() => _played = false;
    }
}
