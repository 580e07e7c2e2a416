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

        /// <summary>
        /// An unknown kernel name is added and given the next index in this stub, while Unity
        /// throws an ArgumentException for a kernel the shader does not contain.
        /// </summary>
        public int FindKernel(string name)
        {
            int i = kernels.IndexOf(name);
            if (i < 0) { kernels.Add(name); i = kernels.Count - 1; }
            return i;
        }
        public void SetFloat(string name, float val) => store.SetFloat(name, val);
        public void SetVector(string name, Vector4 val) => store.SetVector(name, val);
        public void SetTexture(int kernelIndex, string name, Texture texture) => kernelTextures[(kernelIndex, name)] = texture;
        /// <summary>
        /// Dispatch runs nothing, unlike Unity, which runs the kernel on the GPU.
        /// </summary>
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }

    public sealed class ComputeBuffer : IDisposable
    {
        Array data;
        public ComputeBuffer(int count, int stride) { this.count = count; this.stride = stride; }
        public int count { get; }
        public int stride { get; }
        public void Release() { data = null; }
        public void Dispose() => Release();
    }

    public sealed class TerrainLayer : Object
    {
        public Texture2D diffuseTexture { get; set; }
    }

    public sealed class TerrainData : Object
    {
        float[,,] alphamaps = new float[16, 16, 0];
        TerrainLayer[] layers = new TerrainLayer[0];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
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
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}
