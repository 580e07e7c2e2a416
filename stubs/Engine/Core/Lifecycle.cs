// Stand-in for Unity's script lifecycle: calls Awake, OnEnable, Start, OnDisable, OnDestroy and other messages by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            if (m == null && argCount == 1) m = Find(type, name, 0);
            cache[key] = m;
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Find(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && (name == "Start" || name.StartsWith("OnTrigger") || name.StartsWith("OnCollision")) && mb.isActiveAndEnabled)
                    mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            all.Add(mb);
            if (!mb.awoken && !mb.started) SerializationDefaults.Fill(mb);
            if (!mb.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.isActiveAndEnabled && !mb.destroyed) Enable(mb);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken) Awake(mb);
            if (mb.enabledCalled || !mb.isActiveAndEnabled) return;
            mb.enabledCalled = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Call(mb, "OnDisable");
        }

        internal static List<MonoBehaviour> ActiveBehaviours(GameObject go) =>
            go.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.enabledCalled).ToList();

        internal static void Reconcile(GameObject go, List<MonoBehaviour> before)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.destroyed) continue;
                if (mb.gameObject.activeInHierarchy)
                {
                    Awake(mb);
                    if (mb.isActiveAndEnabled) Enable(mb);
                }
                else if (before.Contains(mb))
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void RunStarts()
        {
            foreach (var mb in all.ToArray())
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled && mb.awoken)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in all.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled && mb.started) Call(mb, message);
        }
    }
}
