// Stand-in for UnityEngine.Input (the legacy keyboard and mouse): keys and axes answer from what
// the start holds down (Input.SetKey), with GetKeyDown/GetKeyUp true in the frame a key changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> ChangedAt = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        static Input() => Host.ResetStatics += () => { Held.Clear(); ChangedAt.Clear(); Axes.Clear(); mousePosition = Vector3.zero; };

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => Held.Count > 0;
        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in Held) if (GetKeyDown(k)) return true;
                return false;
            }
        }

        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Held.Contains(key) && ChangedAt.TryGetValue(key, out int f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => !Held.Contains(key) && ChangedAt.TryGetValue(key, out int f) && f == Time.frameCount;
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>The start presses (true) or releases (false) a key; the change shows in the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? Held.Add(key) : Held.Remove(key)) ChangedAt[key] = Time.frameCount;
        }

        /// <summary>The start sets an axis (for example "Mouse ScrollWheel") until it sets it again.</summary>
        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;
    }
}
