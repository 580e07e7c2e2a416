// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the parts of an object, their enabled state, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedGameObject;
        public GameObject gameObject => attachedGameObject;
        public Transform transform => attachedGameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => attachedGameObject != null ? attachedGameObject.name : base.name; set { if (attachedGameObject != null) attachedGameObject.name = value; else base.name = value; } }
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb)
            {
                if (mb.isActiveAndEnabled && mb.enabledCalled) Lifecycle.Disable(mb);
                if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
            }
            destroyed = true;
            attachedGameObject?.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                bool wasActive = isActiveAndEnabled;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject != null)
                {
                    if (!wasActive && isActiveAndEnabled) Lifecycle.Enable(mb);
                    else if (wasActive && !isActiveAndEnabled) Lifecycle.Disable(mb);
                }
            }
        }
        internal void enabledSilently(bool value) => enabledValue = value;
        public bool isActiveAndEnabled => enabledValue && !destroyed && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            // EngineLoop.allowInactiveCoroutines lets this stub start a coroutine on an inactive
            // object or a disabled behaviour, which Unity always refuses with this error.
            if (!isActiveAndEnabled && !EngineLoop.allowInactiveCoroutines)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = Lifecycle.Call(this, methodName, value == null ? Array.Empty<object>() : new[] { value }) as IEnumerator;
            return r == null ? null : StartCoroutine(r);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.routine == routine) c.Stop(); }
        /// <summary>
        /// This matches every coroutine whose iterator type name gives methodName, so coroutines
        /// started from an IEnumerator stop too; Unity's string overload stops only coroutines that
        /// were started by name.
        /// </summary>
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);
    }
}
