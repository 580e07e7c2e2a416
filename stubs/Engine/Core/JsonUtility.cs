// Stand-in for UnityEngine.JsonUtility: public fields and [SerializeField] fields, as the engine's serializer writes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            var list = new List<FieldInfo>();
            // Fields are chosen by visibility and attributes only; Unity also skips a field whose
            // custom class or struct type lacks [Serializable], which this stub still writes and
            // reads.
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
            return list;
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj);
            return prettyPrint ? JsonSerializer.Serialize(JsonDocument.Parse(sb.ToString()).RootElement, new JsonSerializerOptions { WriteIndented = true }) : sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type)
        {
            switch (v)
            {
                case null:
                    if (type == typeof(string)) sb.Append("\"\"");
                    else if (typeof(IList).IsAssignableFrom(type)) sb.Append("[]");
                    else if (typeof(Object).IsAssignableFrom(type)) sb.Append("{\"instanceID\":0}");
                    else sb.Append("{}");
                    return;
                case string s: sb.Append(JsonSerializer.Serialize(s)); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case Enum e: sb.Append(Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture)); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Object o: sb.Append("{\"instanceID\":").Append(o.GetInstanceID()).Append('}'); return;
                case IList list:
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); WriteValue(sb, list[i], ElementType(type)); }
                    sb.Append(']');
                    return;
            }
            if (v.GetType().IsPrimitive || v is decimal) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            WriteObject(sb, v);
        }

        // As the engine does, a class without a parameterless constructor is made without running one; the engine's own part (its nearest engine base class) is still set up.
        static ConstructorInfo Plain(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        internal static object New(Type t)
        {
            if (t.IsValueType || Plain(t) != null) return Activator.CreateInstance(t, true);
            var o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (var b = t.BaseType; b != null; b = b.BaseType) if (b.Assembly == typeof(Object).Assembly) { Plain(b).Invoke(o, null); break; }
            return o;
        }

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // A ScriptableObject type gets a new instance and any other type, components included,
            // is built by New, whereas Unity's FromJson throws for types derived from
            // MonoBehaviour or ScriptableObject.
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => FromJsonOverwrite(json, objectToOverwrite, false);

        // Stand-in only: with assets (a data-folder asset file), an object written inline in an asset field is a
        // sub-asset: a ScriptableObject read from it, or a blank placeholder for any other asset type.
        internal static void FromJsonOverwrite(string json, object objectToOverwrite, bool assets)
        {
            using var doc = JsonDocument.Parse(json);
            ReadInto(doc.RootElement, objectToOverwrite, assets);
        }

        static void ReadInto(JsonElement e, object target, bool assets = false)
        {
            if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: the root must be an object.");
            foreach (var f in SerializedFields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target), assets));
        }

        static object ReadValue(JsonElement e, Type t, object existing, bool assets = false)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : (object)e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (!assets || e.ValueKind != JsonValueKind.Object || e.TryGetProperty("instanceID", out _)) return existing;
                if (!typeof(ScriptableObject).IsAssignableFrom(t)) return AddressableAssets.Addressables.Placeholder("", t);
                var sub = ScriptableObject.CreateInstance(t);
                ReadInto(e, sub, true);
                return sub;
            }
            if (t.IsArray)
            {
                var items = e.EnumerateArray().Select(x => ReadValue(x, t.GetElementType(), null, assets)).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) list.Add(ReadValue(x, ElementType(t), null, assets));
                return list;
            }
            object obj = existing ?? New(t);
            ReadInto(e, obj, assets);
            return obj;
        }
    }
}
