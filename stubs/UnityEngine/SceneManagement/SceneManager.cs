// Stand-in for UnityEngine.SceneManagement: scenes are made by builders that the start registers
// by name (Host.RegisterScene). Loading a scene destroys what isn't DontDestroyOnLoad (unless
// additive), runs its builder, and makes it the active scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;
        internal string sceneName;

        public string name => sceneName ?? "";
        public bool isLoaded => handle != 0 && SceneManager.Loaded.Contains(this);
        public bool IsValid() => handle != 0;
        public int buildIndex => SceneManager.BuildIndex(name);

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.AllInScenes().Where(g => g.transform.parent == null && g.OwnerScene?.handle == h).ToArray();
        }

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<Scene> Loaded = new List<Scene>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> Pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static int _nextHandle = 1;
        private static Scene _active;
        private static Scene _dontDestroy;
        private static Scene? _building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount => Loaded.Count;

        internal static Scene DontDestroyScene
        {
            get
            {
                if (_dontDestroy.handle == 0) _dontDestroy = new Scene { handle = _nextHandle++, sceneName = "DontDestroyOnLoad" };
                return _dontDestroy;
            }
        }

        /// <summary>The scene a new GameObject goes to: the one being built, else the active one.</summary>
        internal static Scene SceneForNewObjects
        {
            get
            {
                if (_building.HasValue) return _building.Value;
                if (_active.handle == 0) { _active = NewScene("Untitled"); Loaded.Add(_active); }
                return _active;
            }
        }

        internal static int BuildIndex(string name) => Builders.Keys.ToList().IndexOf(name);

        private static Scene NewScene(string name) => new Scene { handle = _nextHandle++, sceneName = name };

        public static Scene GetActiveScene() => _active;
        /// <summary>
        /// Any scene is accepted here and true is always returned, even for a scene that is not
        /// loaded; Unity returns false for a scene that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { _active = scene; return true; }
        public static Scene GetSceneByName(string name) => Loaded.FirstOrDefault(s => s.name == name);
        public static Scene GetSceneAt(int index) => Loaded[index];

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            CheckBuilder(sceneName);
            Pending.Add((sceneName, mode, null));
        }

        public static void LoadScene(int buildIndex) => LoadScene(Builders.Keys.ElementAt(buildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            CheckBuilder(sceneName);
            var op = new AsyncOperation();
            bool done = false;
            op.Finished = () => done;
            Pending.Add((sceneName, mode, op));
            op.Activate = _ => { };
            void Complete() { done = true; op.RaiseCompleted(); }
            PendingDone[op] = Complete;
            return op;
        }

        private static readonly Dictionary<AsyncOperation, Action> PendingDone = new Dictionary<AsyncOperation, Action>();

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene s = GetSceneByName(sceneName);
            var op = new AsyncOperation();
            // The scene is unloaded at once and the returned operation is already finished; in
            // Unity, unloading runs over later frames.
            if (s.handle != 0) Unload(s);
            op.Finished = () => true;
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);

        private static void CheckBuilder(string sceneName)
        {
            if (!Builders.ContainsKey(sceneName))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings (no builder registered).");
        }

        /// <summary>Loads the scenes asked for since the last frame (an async one once it may activate).</summary>
        internal static void ProcessPending()
        {
            while (Pending.Count > 0)
            {
                var (name, mode, op) = Pending[0];
                if (op != null && !op.allowSceneActivation) return;
                Pending.RemoveAt(0);
                Load(name, mode);
                if (op != null && PendingDone.TryGetValue(op, out Action complete)) { PendingDone.Remove(op); complete(); }
            }
        }

        /// <summary>Loads a scene at once (the start's first scene).</summary>
        public static void LoadNow(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            CheckBuilder(sceneName);
            Load(sceneName, mode);
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in Loaded.ToArray()) Unload(s);
            Scene scene = NewScene(name);
            Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || _active.handle == 0) _active = scene;
            _building = scene;
            try { Host.Build(Builders[name]); }
            finally { _building = null; }
            Time.LevelLoaded();
            sceneLoaded?.Invoke(scene, mode);
        }

        private static void Unload(Scene s)
        {
            foreach (GameObject root in s.GetRootGameObjects()) Host.DestroyNow(root);
            Loaded.Remove(s);
            if (_active == s) _active = Loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(s);
        }

        internal static void Reset()
        {
            Loaded.Clear();
            Pending.Clear();
            PendingDone.Clear();
            _active = default;
            _dontDestroy = default;
            _building = null;
        }
    }
}
