// Stand-in for UnityEngine.GameObject: holds components (its Transform first), tag, layer,
// active state (OnEnable/OnDisable follow it) and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Objects made outside an asset build register with the host and join the scene that currently
    /// takes new objects. SetActive snapshots activeInHierarchy for the object and every descendant
    /// before the change. The host then compares each entry with its new state to send OnEnable or
    /// OnDisable only where it flipped.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        private bool _activeSelf = true;
        internal Scene? OwnerScene;
        /// <summary>A blank object the stand-in made for a serialized field.</summary>
        internal bool IsPlaceholder;

        /// <summary>
        /// Any tag string is accepted here, by CompareTag and by FindGameObjectsWithTag; Unity
        /// throws or logs an error for a tag not defined in its tag manager. Layer likewise takes
        /// any int, not only 0 to 31.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asAsset, bool rectTransform = false)
        {
            this.name = name;
            ComponentList.Add(rectTransform ? new RectTransform() : new Transform());
            ComponentList[0].AttachTo(this);
            if (!asAsset)
            {
                OwnerScene = SceneManager.SceneForNewObjects;
                Host.Register(this);
            }
        }

        public Transform transform => (Transform)ComponentList[0];
        public GameObject gameObject => this;
        public Scene scene => OwnerScene ?? default;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || OwnerScene == null) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = SnapshotActive();
            _activeSelf = value;
            Host.ActiveChanged(before);
        }

        internal List<(GameObject go, bool wasActive)> SnapshotActive()
        {
            var list = new List<(GameObject, bool)>();
            foreach (GameObject go in SelfAndDescendants()) list.Add((go, go.activeInHierarchy));
            return list;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToArray())
            foreach (GameObject go in child.gameObject.SelfAndDescendants())
                yield return go;
        }

        internal void MoveToScene(Scene? s)
        {
            foreach (GameObject go in SelfAndDescendants()) go.OwnerScene = s;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            ComponentList.Add(c);
            c.AttachTo(this);
            Serializer.FillFields(c, Host.Building);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => ComponentList.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && !o);
        }

        public T[] GetComponents<T>() => ComponentList.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go._activeSelf) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.Children)
                Collect(child.gameObject, list, includeInactive);
        }

        /// <summary>
        /// Inactive parents and the object itself are searched too; Unity's parameterless
        /// GetComponentInParent skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        internal static IEnumerable<GameObject> AllInScenes() => Host.AllObjects().Where(g => !g.destroyed && g.OwnerScene != null);

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in AllInScenes().Where(g => g.transform.parent == null && g.activeSelf && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllInScenes().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => AllInScenes().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
