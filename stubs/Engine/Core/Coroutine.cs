// Stand-in for Unity's coroutines and yield instructions, advanced by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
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
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onFinish;
        public bool isDone { get; internal set; }
        /// <summary>
        /// This stub only reports 0.5 while loading, 0.9 while activation is held back and 1 when
        /// done; Unity reports the real loading progress, up to 0.9 before activation.
        /// </summary>
        public float progress => isDone ? 1f : (allowSceneActivation ? 0.5f : 0.9f);
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish()
        {
            if (isDone) return;
            isDone = true;
            onFinish?.Invoke();
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float waitUntil;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            // Every coroutine gets a name here, cut from between the leading '<' and the first '>'
            // of its iterator's type name, so "<Fade>d__5" gives "Fade"; a type name without that
            // shape is kept whole.
            methodName = routine.GetType().Name;
            int lt = methodName.IndexOf('<'), gt = methodName.IndexOf('>');
            if (lt == 0 && gt > 1) methodName = methodName.Substring(1, gt - 1);
            stack.Push(routine);
            EngineLoop.coroutines.Add(this);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
            EngineLoop.coroutines.Remove(this);
        }

        // Whether the current wait is over in the given phase.
        internal bool Ready(EngineLoop.Phase phase)
        {
            switch (waitingFor)
            {
                case null: return phase == EngineLoop.Phase.Update;
                case WaitForSeconds _: return phase == EngineLoop.Phase.Update && Time.time >= waitUntil;
                case WaitForEndOfFrame _: return phase == EngineLoop.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == EngineLoop.Phase.Fixed;
                case Coroutine c: return phase == EngineLoop.Phase.Update && c.finished;
                case AsyncOperation op: return phase == EngineLoop.Phase.Update && op.isDone;
                case IEnumerator e: return phase == EngineLoop.Phase.Update && !e.MoveNext();
                default: return phase == EngineLoop.Phase.Update;
            }
        }

        internal void Advance()
        {
            while (!finished)
            {
                if (stack.Count == 0) { Stop(); return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (finished) return;
                if (!more) { stack.Pop(); waitingFor = null; if (stack.Count == 0) { Stop(); return; } continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                if (y is CustomYieldInstruction ci && !ci.keepWaiting) waitingFor = null;
                return;
            }
        }
    }
}
