// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction and the Wait* instructions,
// CustomYieldInstruction and AsyncOperation. The host steps each running coroutine every frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines run in the host's frame phases. Each frame, a coroutine resumes only in the phase
    /// its last yield asks for: end of frame, the fixed step, or otherwise Update. A yielded
    /// IEnumerator that is not a custom instruction runs inline on the same coroutine's stack.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal string MethodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingOn;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Root = routine;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            Owner.Coroutines.Remove(this);
        }

        /// <summary>True when what the coroutine waits on lets it go on at this point of the frame.</summary>
        internal bool Ready(Host.Phase phase)
        {
            switch (_waitingOn)
            {
                case null: return phase == Host.Phase.Update;
                case WaitForSeconds w: return phase == Host.Phase.Update && Time.time >= w.Until;
                case WaitForEndOfFrame _: return phase == Host.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Host.Phase.Fixed;
                case Coroutine c: return phase == Host.Phase.Update && c.Done;
                case AsyncOperation op: return phase == Host.Phase.Update && op.isDone;
                case CustomYieldInstruction cy: return phase == Host.Phase.Update && !cy.keepWaiting;
                default: return phase == Host.Phase.Update;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Step()
        {
            _waitingOn = null;
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, Owner);
                    Stop();
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds w) w.Until = Time.time + w.Seconds;
                if (current is WaitForSecondsRealtime wr) wr.Reset();
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingOn = current;
                if (current is CustomYieldInstruction cy && !cy.keepWaiting && Host.CurrentPhase == Host.Phase.Update) continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _seconds;
        private float _until = -1f;
        public WaitForSecondsRealtime(float time) { _seconds = time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
        public override void Reset() => _until = Time.realtimeSinceStartup + _seconds;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _allowSceneActivation = true;
        internal Func<bool> Finished;
        internal Action<AsyncOperation> Activate;
        public event Action<AsyncOperation> completed;

        /// <summary>
        /// With no Finished check, an operation counts as done at once. Progress reads only 0, 0.9
        /// or 1, never Unity's gradual load progress.
        /// </summary>
        public virtual bool isDone => Finished?.Invoke() ?? true;
        public float progress => isDone ? 1f : (_allowSceneActivation ? 0f : 0.9f);
        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get => _allowSceneActivation;
            set
            {
                _allowSceneActivation = value;
                if (value) Activate?.Invoke(this);
            }
        }

        internal void RaiseCompleted() => completed?.Invoke(this);
    }
}
