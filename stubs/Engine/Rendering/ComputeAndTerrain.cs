// Stand-in for UnityEngine's ComputeShader, ComputeBuffer, Terrain, TerrainData and TerrainLayer: values and data are kept; Dispatch runs nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ComputeShader : Object
    {
        readonly List<string> kernels = new List<string>();
        internal readonly PropertyStore store = new PropertyStore();
        readonly Dictionary<(int, string), Texture> kernelTextures = new Dictionary<(int, string), Texture>();
        readonly Dictionary<(int, string), ComputeBuffer> kernelBuffers = new Dictionary<(int, string), ComputeBuffer>();

        public int FindKernel(string name)
        {
            int i = kernels.IndexOf(name);
            if (i < 0) { kernels.Add(name); i = kernels.Count - 1; }
            return i;
        }
        public bool HasKernel(string name) => kernels.Contains(name);
        public void GetKernelThreadGroupSizes(int kernelIndex, out uint x, out uint y, out uint z) { x = 8; y = 8; z = 1; }
        public void SetFloat(string name, float val) => store.SetFloat(name, val);
        public void SetFloat(int nameID, float val) => store.SetFloat(Shader.NameOf(nameID), val);
        public void SetInt(string name, int val) => store.SetInt(name, val);
        public void SetInt(int nameID, int val) => store.SetInt(Shader.NameOf(nameID), val);
        public void SetBool(string name, bool val) => store.SetInt(name, val ? 1 : 0);
        public void SetVector(string name, Vector4 val) => store.SetVector(name, val);
        public void SetVector(int nameID, Vector4 val) => store.SetVector(Shader.NameOf(nameID), val);
        public void SetMatrix(string name, Matrix4x4 val) => store.matrices[name] = val;
        public void SetTexture(int kernelIndex, string name, Texture texture) => kernelTextures[(kernelIndex, name)] = texture;
        public void SetTexture(int kernelIndex, int nameID, Texture texture) => SetTexture(kernelIndex, Shader.NameOf(nameID), texture);
        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) => kernelBuffers[(kernelIndex, name)] = buffer;
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }

    public sealed class ComputeBuffer : IDisposable
    {
        Array data;
        public ComputeBuffer(int count, int stride) { this.count = count; this.stride = stride; }
        public int count { get; }
        public int stride { get; }
        public bool IsValid() => count > 0;
        public void SetData(Array source) { data = (Array)source.Clone(); }
        public void GetData(Array destination) { if (data != null) Array.Copy(data, destination, Math.Min(data.Length, destination.Length)); }
        public void Release() { data = null; }
        public void Dispose() => Release();
    }

    public sealed class TerrainLayer : Object
    {
        public Texture2D diffuseTexture { get; set; }
        public Texture2D normalMapTexture { get; set; }
        public Vector2 tileSize { get; set; } = new Vector2(15f, 15f);
    }

    public sealed class TerrainData : Object
    {
        float[,,] alphamaps = new float[16, 16, 0];
        TerrainLayer[] layers = new TerrainLayer[0];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int alphamapResolution
        {
            get => alphamaps.GetLength(0);
            set => alphamaps = new float[value, value, alphamaps.GetLength(2)];
        }
        public int alphamapWidth => alphamaps.GetLength(1);
        public int alphamapHeight => alphamaps.GetLength(0);
        public int alphamapLayers => alphamaps.GetLength(2);
        public TerrainLayer[] terrainLayers
        {
            get => layers;
            set
            {
                layers = value ?? new TerrainLayer[0];
                var old = alphamaps;
                alphamaps = new float[old.GetLength(0), old.GetLength(1), layers.Length];
                for (int y = 0; y < old.GetLength(0); y++)
                    for (int x = 0; x < old.GetLength(1); x++)
                        for (int l = 0; l < Math.Min(layers.Length, old.GetLength(2)); l++) alphamaps[y, x, l] = old[y, x, l];
            }
        }

        // Indexed [y, x, layer] as in Unity.
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var r = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++) r[j, i, l] = alphamaps[y + j, x + i, l];
            return r;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < Math.Min(map.GetLength(2), alphamapLayers); l++) alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
        public static Terrain activeTerrain => Object.FindObjectOfType<Terrain>();
        public static Terrain[] activeTerrains => Object.FindObjectsOfType<Terrain>();
    }
}
