// Stand-in for UnityEngine's Material, MaterialPropertyBlock and Shader: property values and keywords are kept so they can be read back.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    // Named shader properties of each kind, shared by Material and MaterialPropertyBlock.
    internal class PropertyStore
    {
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, int> ints = new Dictionary<string, int>();
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
        public Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public PropertyStore Copy()
        {
            return new PropertyStore
            {
                floats = new Dictionary<string, float>(floats), ints = new Dictionary<string, int>(ints),
                colors = new Dictionary<string, Color>(colors), vectors = new Dictionary<string, Vector4>(vectors),
                textures = new Dictionary<string, Texture>(textures), matrices = new Dictionary<string, Matrix4x4>(matrices),
                offsets = new Dictionary<string, Vector2>(offsets), scales = new Dictionary<string, Vector2>(scales),
            };
        }

        public bool Has(string n) => floats.ContainsKey(n) || ints.ContainsKey(n) || colors.ContainsKey(n) || vectors.ContainsKey(n) || textures.ContainsKey(n) || matrices.ContainsKey(n);
        public void Clear() { floats.Clear(); ints.Clear(); colors.Clear(); vectors.Clear(); textures.Clear(); matrices.Clear(); offsets.Clear(); scales.Clear(); }

        // Unity keeps floats and ints in one slot, and colours and vectors in one slot.
        public float GetFloat(string n) => floats.TryGetValue(n, out var f) ? f : ints.TryGetValue(n, out var i) ? i : 0f;
        public int GetInt(string n) => ints.TryGetValue(n, out var i) ? i : (int)GetFloat(n);
        public void SetFloat(string n, float v) { ints.Remove(n); floats[n] = v; }
        public void SetInt(string n, int v) { floats.Remove(n); ints[n] = v; }
        public Color GetColor(string n) => colors.TryGetValue(n, out var c) ? c : vectors.TryGetValue(n, out var v) ? new Color(v.x, v.y, v.z, v.w) : new Color(0f, 0f, 0f, 0f);
        public Vector4 GetVector(string n) => vectors.TryGetValue(n, out var v) ? v : colors.TryGetValue(n, out var c) ? new Vector4(c.r, c.g, c.b, c.a) : Vector4.zero;
        public void SetColor(string n, Color c) { vectors.Remove(n); colors[n] = c; }
        public void SetVector(string n, Vector4 v) { colors.Remove(n); vectors[n] = v; }
        public Texture GetTexture(string n) => textures.TryGetValue(n, out var t) ? t : null;

        public void CopyInto(PropertyStore target)
        {
            foreach (var p in floats) target.SetFloat(p.Key, p.Value);
            foreach (var p in ints) target.SetInt(p.Key, p.Value);
            foreach (var p in colors) target.SetColor(p.Key, p.Value);
            foreach (var p in vectors) target.SetVector(p.Key, p.Value);
            foreach (var p in textures) target.textures[p.Key] = p.Value;
            foreach (var p in matrices) target.matrices[p.Key] = p.Value;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        internal readonly List<(string name, ShaderPropertyType type)> properties = new List<(string, ShaderPropertyType)>();

        Shader(string shaderName) { name = shaderName; }

        /// <summary>
        /// Any name gives a shader in this stub, created on first request and then reused, while
        /// Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!byName.TryGetValue(name, out var s)) byName[name] = s = new Shader(name);
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) { id = idNames.Count + 1; ids[name] = id; idNames.Add(name); }
            return id;
        }
        internal static string NameOf(int id) => id > 0 && id <= idNames.Count ? idNames[id - 1] : "";

        internal void Declare(string property, ShaderPropertyType type)
        {
            if (!properties.Any(p => p.name == property)) properties.Add((property, type));
        }
        internal bool Declares(string property) => properties.Any(p => p.name == property);

        public int GetPropertyCount() => properties.Count;
        public string GetPropertyName(int propertyIndex) => properties[propertyIndex].name;
        public ShaderPropertyType GetPropertyType(int propertyIndex) => properties[propertyIndex].type;
    }

    public class Material : Object, ICloneFixup
    {
        internal PropertyStore store = new PropertyStore();
        HashSet<string> keywords = new HashSet<string>();
        Shader shaderValue;
        int customQueue = -1;
        internal Renderer instanceOwner;

        public Material(Shader shader) { shaderValue = shader; name = ""; }
        public Material(Material source)
        {
            shaderValue = source.shaderValue;
            store = source.store.Copy();
            keywords = new HashSet<string>(source.keywords);
            customQueue = source.customQueue;
            name = source.name;
        }

        void ICloneFixup.AfterClone()
        {
            instanceOwner = null;
            store = store.Copy();
            keywords = new HashSet<string>(keywords);
        }

        public Shader shader { get => shaderValue; set => shaderValue = value; }
        /// <summary>
        /// An unset queue reads 2000 here for every shader, unlike Unity, where an unset queue (-1)
        /// takes the shader's own render queue.
        /// </summary>
        public int renderQueue { get => customQueue >= 0 ? customQueue : 2000; set => customQueue = value; }

        string Main(string a, string b) => store.Has(a) || !store.Has(b) ? a : b;
        public Color color { get => GetColor(Main("_Color", "_BaseColor")); set => SetColor(Main("_Color", "_BaseColor"), value); }
        public Texture mainTexture { get => GetTexture(Main("_MainTex", "_BaseMap")); set => SetTexture(Main("_MainTex", "_BaseMap"), value); }
        public Vector2 mainTextureScale { get => GetTextureScale(Main("_MainTex", "_BaseMap")); set => SetTextureScale(Main("_MainTex", "_BaseMap"), value); }

        /// <summary>
        /// Setting a value through the Material setters adds the name to the shader's declared
        /// properties, so HasProperty then reports it for every material using that shader; in
        /// Unity, setting a value never makes the shader declare a property.
        /// </summary>
        void Declare(string n, ShaderPropertyType t) => shaderValue?.Declare(n, t);
        static string N(int id) => Shader.NameOf(id);

        public bool HasProperty(string name) => store.Has(name) || (shaderValue != null && shaderValue.Declares(name));
        public bool HasProperty(int nameID) => HasProperty(N(nameID));

        public void SetFloat(string name, float value) { store.SetFloat(name, value); Declare(name, ShaderPropertyType.Float); }
        public float GetFloat(string name) => store.GetFloat(name);
        public void SetInt(string name, int value) { store.SetInt(name, value); Declare(name, ShaderPropertyType.Float); }
        public int GetInt(string name) => store.GetInt(name);
        public void SetColor(string name, Color value) { store.SetColor(name, value); Declare(name, ShaderPropertyType.Color); }
        public Color GetColor(string name) => store.GetColor(name);
        public void SetVector(string name, Vector4 value) { store.SetVector(name, value); Declare(name, ShaderPropertyType.Vector); }
        public void SetVector(int nameID, Vector4 value) => SetVector(N(nameID), value);
        public Vector4 GetVector(string name) => store.GetVector(name);
        public void SetTexture(string name, Texture value) { store.textures[name] = value; Declare(name, ShaderPropertyType.Texture); }
        public Texture GetTexture(string name) => store.GetTexture(name);
        public void SetTextureScale(string name, Vector2 value) => store.scales[name] = value;
        public Vector2 GetTextureScale(string name) => store.scales.TryGetValue(name, out var v) ? v : Vector2.one;

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropertyStore store = new PropertyStore();
        static string N(int id) => Shader.NameOf(id);
        public void Clear() => store.Clear();
        public void SetFloat(string name, float value) => store.SetFloat(name, value);
        public void SetFloat(int nameID, float value) => store.SetFloat(N(nameID), value);
        public void SetColor(string name, Color value) => store.SetColor(name, value);
        public void SetVector(string name, Vector4 value) => store.SetVector(name, value);
        public void SetVector(int nameID, Vector4 value) => store.SetVector(N(nameID), value);
        public void SetTexture(string name, Texture value) => store.textures[name] = value;
        public void SetTexture(int nameID, Texture value) => store.textures[N(nameID)] = value;
        public void SetMatrix(int nameID, Matrix4x4 value) => store.matrices[N(nameID)] = value;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShaderPropertyType { Color, Vector, Float, Range, Texture, Int }
}
