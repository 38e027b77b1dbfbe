// Stand-in for UnityEngine.PlayerPrefs: keys kept in memory and written to a file
// (PlayerPrefs.txt in Application.persistentDataPath), read back when the program starts again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, (char kind, string value)> _values;
        private static string _loadedFrom;

        // a new start in the same process (Host.Reset) reads the file again
        static PlayerPrefs() => Host.ResetStatics += Forget;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, (char kind, string value)> Values
        {
            get
            {
                string path = FilePath;
                if (_values != null && _loadedFrom == path) return _values;
                _values = new Dictionary<string, (char, string)>();
                _loadedFrom = path;
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3) _values[Unescape(parts[0])] = (parts[1][0], Unescape(parts[2]));
                    }
                return _values;
            }
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        private static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        /// <summary>
        /// Every set rewrites the whole file at once, and so do DeleteKey and DeleteAll. Unity
        /// keeps such changes in memory and writes them only on Save or when the application quits.
        /// </summary>
        private static void Set(string key, char kind, string value)
        {
            Values[key] = (kind, value);
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v.kind == 'i' ? int.Parse(v.value, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out var v) && v.kind == 'f' ? float.Parse(v.value, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v.kind == 's' ? v.value : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() =>
            File.WriteAllLines(FilePath, Values.Select(kv => $"{Escape(kv.Key)}\t{kv.Value.kind}\t{Escape(kv.Value.value)}"));

        /// <summary>Forgets what is in memory, so the next read comes from the file again.</summary>
        internal static void Forget() => _values = null;
    }
}
