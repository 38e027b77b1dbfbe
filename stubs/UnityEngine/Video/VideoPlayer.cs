// Stand-ins for UnityEngine.Video.VideoClip (a clip of a given length, 0 seconds unless set) and
// VideoPlayer: Play plays the clip and raises loopPointReached when it has run its length
// (in unscaled time, as a video plays on while the game is paused).
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        [SerializeField] private double m_Length;
        public double length { get => m_Length; set => m_Length = value; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private static readonly List<VideoPlayer> Playing = new List<VideoPlayer>();
        static VideoPlayer()
        {
            Host.EndOfFrame += () => { foreach (VideoPlayer p in Playing.ToArray()) p.Step(); };
            Host.ResetStatics += () => Playing.Clear();
        }

        [SerializeField] private VideoClip m_Clip;
        [System.NonSerialized] private bool _isPlaying;
        [System.NonSerialized] private double _time;

        public event EventHandler loopPointReached;

        public VideoClip clip { get => m_Clip; set => m_Clip = value; }
        public bool isPlaying => _isPlaying;

        public void Play()
        {
            if (!isActiveAndEnabled || m_Clip == null) return;
            _isPlaying = true;
            if (!Playing.Contains(this)) Playing.Add(this);
        }

        public void Stop()
        {
            _isPlaying = false;
            _time = 0;
            Playing.Remove(this);
        }

        private void Step()
        {
            if (!isActiveAndEnabled) { Stop(); return; }
            _time += Time.unscaledDeltaTime;
            if (m_Clip != null && _time < m_Clip.length) return;
            Stop();
            loopPointReached?.Invoke(this);
        }
    }
}
