// Stand-in for UnityEngine.Events: UnityEvent and UnityAction with runtime listeners (the scenes' persistent listeners are not here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// This stub always returns 0 because it has no inspector-set listeners; Unity counts them.
        /// </summary>
        public int GetPersistentEventCount() => 0;
        public abstract void RemoveAllListeners();
        // Unity's non-public hook that returns the calls an Invoke would make (read by reflection in src/SafeUnityEventInvocation.cs).
        internal System.Collections.IList PrepareInvoke() => PreparedCalls();
        private protected virtual List<InvokableCall> PreparedCalls() => new List<InvokableCall>();
    }

    internal sealed class InvokableCall
    {
        readonly UnityAction call;
        internal InvokableCall(UnityAction call) => this.call = call;
        public void Invoke(object[] args) => call();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        private protected override List<InvokableCall> PreparedCalls() => listeners.ConvertAll(l => new InvokableCall(l));
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// This stub has no AddListener for two or three arguments, unlike Unity, so this list
        /// stays empty and Invoke calls nothing.
        /// </summary>
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToArray()) l(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1, T2>> listeners = new List<UnityAction<T0, T1, T2>>();
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var l in listeners.ToArray()) l(arg0, arg1, arg2); }
    }
}
