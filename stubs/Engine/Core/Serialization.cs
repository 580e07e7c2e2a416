// Stand-in for the engine's serialization: new components get non-null serialized fields (strings, arrays, lists, serializable classes), and Instantiate copies serialized state, pointing references inside the copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SerializationDefaults
    {
        static bool IsGameType(Type t) => t.Assembly != typeof(Object).Assembly;

        internal static bool Serializable(Type t) =>
            t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            || (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));

        internal static void Fill(object obj, int depth = 0)
        {
            // Filling stops after eight levels of nesting, whereas Unity's serializer stops at a
            // depth of ten.
            if (depth > 7 || !IsGameType(obj.GetType())) return;
            foreach (var f in JsonUtility.SerializedFields(obj.GetType()))
            {
                var t = f.FieldType;
                if (!Serializable(t)) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
                    else v = Activator.CreateInstance(t, true);
                    f.SetValue(obj, v);
                }
                if (!(v is string) && !(v is IList) && t.IsClass) Fill(v, depth + 1);
            }
        }
    }

    internal static class GameObjectCloner
    {
        internal static GameObject Clone(GameObject source, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            var copy = CopyTree(source, map, created);
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParentInternal(parent);
                if (worldStays && !position.HasValue) { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            foreach (var go in created)
                foreach (var c in go.components.ToArray()) Lifecycle.Added(c);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<GameObject> created)
        {
            var go = new GameObject(source.name, true) { layer = source.layer, tag = source.tag };
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            created.Add(go);
            foreach (var c in source.components)
            {
                Component nc = c is Transform t ? (t is RectTransform ? new RectTransform() : new Transform()) : (Component)JsonUtility.New(c.GetType());
                if (nc is Transform nt) nt.CopyLocal((Transform)c);
                if (c is RectTransform srt) { var nrt = (RectTransform)nc; nrt.anchorMin = srt.anchorMin; nrt.anchorMax = srt.anchorMax; nrt.pivot = srt.pivot; nrt.sizeDelta = srt.sizeDelta; }
                if (c is Behaviour b) ((Behaviour)nc).enabledSilently(b.enabled);
                go.AddInternal(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CopyTree(child.gameObject, map, created);
                cc.transform.SetParentInternal(go.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            bool engine = t.Assembly == typeof(Object).Assembly;
            if (!engine) return JsonUtility.SerializedFields(t);
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly));
            return list;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // The copy gets a new, empty event, so its listeners are lost, whereas Unity's
                // Instantiate copies the persistent listeners.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Delegate _: return null;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10) return v;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in list) nl.Add(CopyValue(x, map, depth + 1));
                return nl;
            }
            if (t.IsValueType) return v;
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return v;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
