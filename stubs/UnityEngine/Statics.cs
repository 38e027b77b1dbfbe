// Stand-ins for the engine's global settings that only hold their values: Screen, QualitySettings,
// Cursor, RenderSettings, Gizmos (draws nothing), Resources (loads nothing), ScriptableObject.
using System;

namespace UnityEngine
{
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static class Screen
    {
        /// <summary>
        /// A fixed pair here; Unity lists the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static Resolution currentResolution { get; private set; } = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static void SetResolution(int w, int h, bool full)
        {
            currentResolution = new Resolution { width = w, height = h, refreshRate = currentResolution.refreshRate };
            fullScreen = full;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Fixed here; in Unity the names come from the project's quality settings.
        /// </summary>
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
        private static int _level = 3;
        public static void SetQualityLevel(int index) => _level = Math.Max(0, Math.Min(index, names.Length - 1));
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);
        public static int GetQualityLevel() => _level;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Resources
    {
        /// <summary>The game's resources are art: each path answers a blank placeholder of the asked type.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T).IsAbstract || typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(GameObject)) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.FillFields(o, false);
            return o;
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillFields(o, false);
            return o;
        }
    }
}

namespace UnityEngine
{
    public static class GUIUtility
    {
        /// <summary>The system clipboard: held here, within the program.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }
}
