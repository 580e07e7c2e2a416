// Stand-in for UnityEngine.ScriptableObject: data objects made with CreateInstance (Awake and OnEnable run as in the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> live = new List<ScriptableObject>();
        /// <summary>
        /// Using new raises no warning here, unlike Unity, which asks for CreateInstance; only
        /// CreateInstance runs Awake and OnEnable.
        /// </summary>
        public ScriptableObject() { live.Add(this); }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            SerializationDefaults.Fill(so);
            Invoke(so, "Awake");
            Invoke(so, "OnEnable");
            return so;
        }
        internal static void Invoke(ScriptableObject so, string name)
        {
            for (var t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(so, null); return; }
            }
        }
        internal override void DestroyNow() { base.DestroyNow(); live.Remove(this); }
    }
}
