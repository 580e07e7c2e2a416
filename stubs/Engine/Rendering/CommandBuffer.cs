// Stand-in for UnityEngine.Rendering's command recording (CommandBuffer, CommandBufferPool, RenderTargetIdentifier, ScriptableRenderContext, CoreUtils): commands are accepted and nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3, PropertyName = 4, BufferPtr = 5, RenderTexture = 6 }

    public struct RenderTargetIdentifier
    {
        public BuiltinRenderTextureType type { get; }
        public int nameID { get; }
        public Texture texture { get; }
        public RenderTargetIdentifier(BuiltinRenderTextureType type) : this() { this.type = type; }
        public RenderTargetIdentifier(int nameID) : this() { type = BuiltinRenderTextureType.PropertyName; this.nameID = nameID; }
        public RenderTargetIdentifier(Texture tex) : this() { type = BuiltinRenderTextureType.RenderTexture; texture = tex; }
        public static implicit operator RenderTargetIdentifier(RenderTexture tex) => new RenderTargetIdentifier(tex);
        public static bool operator ==(RenderTargetIdentifier a, RenderTargetIdentifier b) => a.type == b.type && a.nameID == b.nameID && ReferenceEquals(a.texture, b.texture);
        public static bool operator !=(RenderTargetIdentifier a, RenderTargetIdentifier b) => !(a == b);
        public override bool Equals(object obj) => obj is RenderTargetIdentifier o && this == o;
        public override int GetHashCode() => ((int)type * 397) ^ nameID;
    }

    public class CommandBuffer : System.IDisposable
    {
        readonly HashSet<int> temporaries = new HashSet<int>();
        public string name { get; set; } = "";

        /// <summary>
        /// Recorded commands are never stored, so Clear empties nothing and Blit draws nothing in
        /// this stub, unlike Unity, where they queue and later run work on the GPU.
        /// </summary>
        public void Clear() { }
        public void Release() => temporaries.Clear();
        public void Dispose() => Release();
        public void GetTemporaryRT(int nameID, RenderTextureDescriptor desc, FilterMode filter) => temporaries.Add(nameID);
        public void ReleaseTemporaryRT(int nameID) => temporaries.Remove(nameID);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) { }
    }

    public static class CommandBufferPool
    {
        static readonly Stack<CommandBuffer> pool = new Stack<CommandBuffer>();
        public static CommandBuffer Get() => pool.Count > 0 ? pool.Pop() : new CommandBuffer();
        public static CommandBuffer Get(string name) { var c = Get(); c.name = name; return c; }
        public static void Release(CommandBuffer buffer) { buffer.Clear(); pool.Push(buffer); }
    }

    public struct ScriptableRenderContext
    {
        public void ExecuteCommandBuffer(CommandBuffer commandBuffer) { }
    }

    public static class CoreUtils
    {
        public static Material CreateEngineMaterial(string shaderPath) => CreateEngineMaterial(Shader.Find(shaderPath));
        public static Material CreateEngineMaterial(Shader shader) => shader == null ? null : new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
    }
}
