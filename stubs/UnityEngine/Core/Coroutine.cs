// Stand-in for the Unity engine: coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Now, Update, EndOfFrame }

        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        private object _waitingFor;
        public bool done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            root = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            _owner.coroutines.Remove(this);
        }

        private bool Ready(Phase phase)
        {
            var w = _waitingFor;
            if (w == null) return phase != Phase.EndOfFrame;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase == Phase.EndOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= ((WaitForSeconds)w).until;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        internal void Step(Phase phase)
        {
            if (done || (phase != Phase.Now && !Ready(phase))) return;
            _waitingFor = null;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is WaitForSeconds) ((WaitForSeconds)current).Begin();
                _waitingFor = current;
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float _seconds;
        internal float until;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
        internal void Begin() { until = Time.time + _seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>A background operation; subclasses advance it once a frame through Tick.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected set; }
        public float progress { get; protected set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        protected void Complete()
        {
            progress = 1f;
            isDone = true;
            EngineLoop.operations.Remove(this);
            if (completed != null) completed(this);
        }

        internal virtual void Tick() { }
    }
}
