// Stand-in for UnityEngine.AddressableAssets.Addressables: a text asset loads from the data folder by its key, other assets are blank placeholders, an unknown key fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
        string InternalId { get; }
        Type ResourceType { get; }
    }

    internal class DataLocation : IResourceLocation
    {
        public DataLocation(string key, string id, Type type) { PrimaryKey = key; InternalId = id; ResourceType = type; }
        public string PrimaryKey { get; }
        public string InternalId { get; }
        public Type ResourceType { get; }
    }
}

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key, Type type) : base($"Exception of type 'UnityEngine.AddressableAssets.InvalidKeyException' was thrown. No Location found for Key={key}, Type={type}") { Key = key; Type = type; }
        public object Key { get; }
        public Type Type { get; }
    }

    public static class Addressables
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        // Stand-in only: the host or a test names the asset a key resolves to (e.g. a prefab with its components).
        public static void Register(string key, Object asset) => registered[key] = asset;

        static string File(object key) => key == null ? null : DataFolder.FindFile(key.ToString());
        static bool IsText(Type type) => typeof(TextAsset).IsAssignableFrom(type);

        internal static Object Resolve(object key, Type type)
        {
            string k = key?.ToString();
            if (string.IsNullOrEmpty(k)) return null;
            if (registered.TryGetValue(k, out var asset) && asset != null && type.IsInstanceOfType(asset)) return asset;
            if (IsText(type) || type == typeof(Object))
            {
                string file = File(k);
                // Each load reads the file again and gives a new TextAsset, whereas Addressables
                // hands back the same loaded asset while it is still held.
                return file == null ? null : new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileNameWithoutExtension(file) };
            }
            if (!placeholders.TryGetValue((k, type), out var made) || made == null) placeholders[(k, type)] = made = Placeholder(k, type);
            return made;
        }

        internal static Object Placeholder(string key, Type type)
        {
            if (type == typeof(GameObject)) { var go = new GameObject(key); go.SetActive(false); return go; }
            if (typeof(Component).IsAssignableFrom(type)) { var go = new GameObject(key); go.SetActive(false); return go.AddComponent(type); }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = key; return so; }
            Object o;
            var plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var sized = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length > 0 && c.GetParameters().All(p => p.ParameterType == typeof(int)));
            if (plain != null) o = (Object)plain.Invoke(null);
            else if (sized != null) o = (Object)sized.Invoke(sized.GetParameters().Select(_ => (object)1).ToArray());
            else o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            o.name = key;
            return o;
        }

        static AsyncOperationHandle<T> Start<T>(string name, Func<(bool, object, Exception)> work)
            => new AsyncOperationHandle<T>(new AddressableOperation(name, work));

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
            => Start<TObject>(key?.ToString(), () =>
            {
                var asset = Resolve(key, typeof(TObject));
                return asset != null ? (true, asset, null) : (false, null, new InvalidKeyException(key, typeof(TObject)));
            });

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
            => Start<IList<IResourceLocation>>(key?.ToString(), () =>
            {
                string k = key?.ToString();
                var list = new List<IResourceLocation>();
                // Any key resolves (to a placeholder) but a text asset, which needs its data file.
                bool known = !string.IsNullOrEmpty(k) && (registered.ContainsKey(k) || type == null || !IsText(type) || File(k) != null);
                if (known) list.Add(new DataLocation(k, File(k) ?? k, type ?? typeof(Object)));
                return (true, list, null);
            });
        /// <summary>
        /// Release only sets a flag, so nothing is unloaded and the handle still gives its Result,
        /// whereas Addressables counts references and makes a released handle invalid.
        /// </summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { if (handle.op != null) handle.op.Released = true; }
    }
}
