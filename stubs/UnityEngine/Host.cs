// The host's side of the engine stand-in: what Unity's player does and no game code sees.
// The start (and the tests) register scene builders, build scenes and prefabs, and call Frame()
// once per frame; Frame runs Start, FixedUpdate, physics, Update, Invokes, coroutines, LateUpdate,
// end-of-frame coroutines and the pending Destroy calls, in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public enum Phase { None, Fixed, Update, EndOfFrame }

        internal static Phase CurrentPhase = Phase.None;
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> PendingAwake = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float due)> DestroyQueue = new List<(Object, float)>();
        private static int _deferDepth;

        /// <summary>True while a scene builder or prefab builder runs: serialized fields get Unity's loader values.</summary>
        public static bool Building { get; private set; }

        /// <summary>Seconds of game time each frame lasts (before Time.timeScale).</summary>
        public static float FrameSeconds { get; set; } = 1f / 30f;

        /// <summary>Runs after FixedUpdate each frame (the physics stand-in's step).</summary>
        internal static event Action PhysicsStep;

        /// <summary>Runs at the end of each frame (for stand-ins that poll, such as web requests).</summary>
        internal static event Action EndOfFrame;

        public static void RegisterScene(string sceneName, Action build) => SceneManager.Builders[sceneName] = build;

        /// <summary>Runs <paramref name="build"/> as Unity's loader would: the objects it makes wake only when it ends.</summary>
        public static void Build(Action build)
        {
            bool was = Building;
            Building = true;
            _deferDepth++;
            try { build(); }
            finally
            {
                Building = was;
                EndDefer();
            }
        }

        /// <summary>A prefab: a GameObject kept out of every scene, built as a scene is; Instantiate makes live copies.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
        {
            var go = new GameObject(name, true, true);
            if (build != null) Build(() => build(go));
            return go;
        }

        /// <summary>A new instance of a [Serializable] class with the values Unity's loader gives its fields (placeholders on the owner while building).</summary>
        public static object NewSerialized(Type type, Component owner)
        {
            object o = Activator.CreateInstance(type, true);
            Serializer.FillFields(o, true, 0, owner);
            return o;
        }

        /// <summary>A blank engine object of the type, as the loader gives a serialized field (a widget on a child of the owner).</summary>
        public static Object Placeholder(Type type, string name, Component owner) => Serializer.Placeholder(type, name, owner);

        /// <summary>The version of the build that the host runs (Application.version).</summary>
        public static void SetVersion(string version) => Application.version = version;

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame() => Frame(FrameSeconds);

        public static void Frame(float seconds)
        {
            SceneManager.ProcessPending();
            Time.BeginFrame(seconds);

            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.destroyed || mb.Started || !mb.Awoken || !mb.isActiveAndEnabled) continue;
                mb.Started = true;
                mb.CallMessage("Start");
            }

            CurrentPhase = Phase.Fixed;
            ForEachActive(mb => mb.CallMessage("FixedUpdate"), "FixedUpdate");
            StepCoroutines(Phase.Fixed);
            PhysicsStep?.Invoke();

            CurrentPhase = Phase.Update;
            ForEachActive(mb => mb.CallMessage("Update"), "Update");
            foreach (MonoBehaviour mb in Snapshot())
                if (!mb.destroyed && mb.Invokes.Count > 0 && mb.gameObject.activeInHierarchy) mb.RunDueInvokes();
            StepCoroutines(Phase.Update);
            ForEachActive(mb => mb.CallMessage("LateUpdate"), "LateUpdate");

            CurrentPhase = Phase.EndOfFrame;
            StepCoroutines(Phase.EndOfFrame);
            EndOfFrame?.Invoke();
            ProcessDestroyQueue();
            CurrentPhase = Phase.None;
            Time.EndFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs frames until <paramref name="done"/> holds or <paramref name="maxFrames"/> have passed; true when it holds.</summary>
        public static bool FramesUntil(Func<bool> done, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        /// <summary>Destroys every object and forgets the scenes and time: a new start in the same process (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            Objects.Clear();
            Behaviours.Clear();
            PendingAwake.Clear();
            DestroyQueue.Clear();
            _deferDepth = 0;
            Building = false;
            SceneManager.Reset();
            Time.Reset();
            Random.InitState(0); // each new start in one process draws the same numbers (repeatable runs)
            ResetStatics?.Invoke();
        }

        /// <summary>Stand-ins that keep static state (input, network, prefs) forget it on Reset.</summary>
        internal static event Action ResetStatics;

        internal static IEnumerable<GameObject> AllObjects() => Objects.ToArray();
        internal static IEnumerable<MonoBehaviour> AllBehaviours() => Behaviours.ToArray();

        private static MonoBehaviour[] Snapshot() => Behaviours.ToArray();

        private static void ForEachActive(Action<MonoBehaviour> call, string message)
        {
            foreach (MonoBehaviour mb in Snapshot())
                if (!mb.destroyed && mb.Started && mb.isActiveAndEnabled && mb.HasMessage(message)) call(mb);
        }

        private static void StepCoroutines(Phase phase)
        {
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.destroyed || mb.Coroutines.Count == 0) continue;
                foreach (Coroutine co in mb.Coroutines.ToArray())
                    if (!co.Done && !mb.destroyed && co.Ready(phase)) co.Step();
            }
        }

        // ---------- registry and lifecycle ----------
        internal static void Register(GameObject go) => Objects.Add(go);

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.OwnerScene == null) return;
            Behaviours.Add(mb);
            if (_deferDepth > 0) { PendingAwake.Add(mb); return; }
            Wake(mb);
        }

        internal static void BeginDefer() => _deferDepth++;

        internal static void EndDefer()
        {
            if (--_deferDepth > 0) return;
            _deferDepth = 0;
            MonoBehaviour[] pending = PendingAwake.ToArray();
            PendingAwake.Clear();
            foreach (MonoBehaviour mb in pending)
                if (!mb.destroyed && mb.gameObject.OwnerScene != null) Wake(mb);
        }

        /// <summary>Awake (once) and OnEnable, when the script's object is active.</summary>
        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy) return;
            if (!mb.Awoken)
            {
                mb.Awoken = true;
                mb.CallMessage("Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) mb.CallMessage("OnEnable");
        }

        internal static void ActiveChanged(List<(GameObject go, bool wasActive)> before)
        {
            foreach ((GameObject go, bool wasActive) in before)
            {
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == wasActive) continue;
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (now && c is Animator animator) animator.Enter();
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (!Behaviours.Contains(mb)) continue;
                    if (now)
                    {
                        if (_deferDepth > 0 && !mb.Awoken) { if (!PendingAwake.Contains(mb)) PendingAwake.Add(mb); continue; }
                        Wake(mb);
                    }
                    else
                    {
                        if (mb.enabled && mb.Awoken) mb.CallMessage("OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool wasActive)
        {
            if (!(b is MonoBehaviour mb) || !Behaviours.Contains(mb)) return;
            bool now = mb.isActiveAndEnabled;
            if (now && !wasActive)
            {
                if (_deferDepth > 0 && !mb.Awoken) { if (!PendingAwake.Contains(mb)) PendingAwake.Add(mb); return; }
                if (!mb.Awoken) { mb.Awoken = true; mb.CallMessage("Awake"); }
                mb.CallMessage("OnEnable");
            }
            else if (!now && wasActive && mb.Awoken) mb.CallMessage("OnDisable");
        }

        // ---------- destruction ----------
        internal static void QueueDestroy(Object obj, float delay) =>
            DestroyQueue.Add((obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));

        private static void ProcessDestroyQueue()
        {
            if (DestroyQueue.Count == 0) return;
            var due = DestroyQueue.Where(d => d.due <= Time.time).ToList();
            DestroyQueue.RemoveAll(d => d.due <= Time.time);
            foreach ((Object obj, float _) in due)
                if (!obj.destroyed) DestroyNow(obj);
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy for its scripts, then it compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    GameObject[] all = go.SelfAndDescendants().ToArray();
                    foreach (GameObject g in all)
                    foreach (Component c in g.ComponentList.ToArray())
                        if (c is MonoBehaviour mb && mb.Awoken && mb.isActiveAndEnabled) mb.CallMessage("OnDisable");
                    foreach (GameObject g in all)
                    foreach (Component c in g.ComponentList.ToArray())
                        if (c is MonoBehaviour mb && mb.Awoken && !mb.destroyed) mb.CallMessage("OnDestroy");
                    if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.ComponentList) Forget(c);
                        g.destroyed = true;
                        Objects.Remove(g);
                    }
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component comp:
                    if (comp is MonoBehaviour m && m.Awoken)
                    {
                        if (m.isActiveAndEnabled) m.CallMessage("OnDisable");
                        m.CallMessage("OnDestroy");
                    }
                    comp.gameObject?.ComponentList.Remove(comp);
                    Forget(comp);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.Invokes.Clear();
                Behaviours.Remove(mb);
                PendingAwake.Remove(mb);
            }
            c.destroyed = true;
        }
    }
}
