// Stand-in for UnityEngine.MonoBehaviour: the game's scripts. The host (Host.Frame) calls their
// messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, ...),
// runs their coroutines and their Invoke/InvokeRepeating calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal readonly List<InvokeCall> Invokes = new List<InvokeCall>();

        internal sealed class InvokeCall
        {
            public string Method;
            public float Due;
            public float Repeat; // < 0: once
        }

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // ---------- messages ----------
        private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (MessageCache)
            {
                if (MessageCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition);
                    if (found != null) break;
                }
                MessageCache[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls the message if the script has it (with the argument when it takes one).</summary>
        internal object CallMessage(string name, object arg = null)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result;
            try
            {
                result = m.Invoke(this, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Debug.LogException(e.InnerException, this);
                return null;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
            return result;
        }

        internal bool HasMessage(string name) => FindMessage(GetType(), name) != null;

        // ---------- coroutines ----------
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            Coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMessage(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine co = StartCoroutine(routine);
            if (co != null) co.MethodName = methodName;
            return co;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.Root == routine).ToArray()) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.MethodName == methodName).ToArray()) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray()) c.Stop();
        }

        // ---------- Invoke ----------
        public void Invoke(string methodName, float time) =>
            Invokes.Add(new InvokeCall { Method = methodName, Due = Time.time + Math.Max(0f, time), Repeat = -1f });

        /// <summary>
        /// A repeat rate of zero or less repeats every frame here, where Unity throws for rates at
        /// or below 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Invokes.Add(new InvokeCall { Method = methodName, Due = Time.time + Math.Max(0f, time), Repeat = Math.Max(0f, repeatRate) });

        public void CancelInvoke() => Invokes.Clear();
        public void CancelInvoke(string methodName) => Invokes.RemoveAll(i => i.Method == methodName);
        public bool IsInvoking() => Invokes.Count > 0;
        public bool IsInvoking(string methodName) => Invokes.Any(i => i.Method == methodName);

        internal void RunDueInvokes()
        {
            foreach (InvokeCall call in Invokes.ToArray())
            {
                if (!Invokes.Contains(call) || call.Due > Time.time) continue;
                if (call.Repeat < 0f) Invokes.Remove(call);
                else call.Due += call.Repeat > 0f ? call.Repeat : Time.deltaTime;
                if (destroyed) return;
                if (call.Repeat >= 0f && !isActiveAndEnabled) continue;
                MethodInfo m = FindMessage(GetType(), call.Method);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {GetType().Name}.{call.Method} couldn't be called."); continue; }
                CallMessage(call.Method);
            }
        }
    }
}
