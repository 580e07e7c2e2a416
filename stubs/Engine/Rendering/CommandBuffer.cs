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
        public RenderTargetIdentifier(string name) : this(Shader.PropertyToID(name)) { }
        public RenderTargetIdentifier(Texture tex) : this() { type = BuiltinRenderTextureType.RenderTexture; texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(string name) => new RenderTargetIdentifier(name);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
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
        public int sizeInBytes => 0;

        public void Clear() { }
        public void Release() => temporaries.Clear();
        public void Dispose() => Release();
        public void GetTemporaryRT(int nameID, RenderTextureDescriptor desc) => temporaries.Add(nameID);
        public void GetTemporaryRT(int nameID, RenderTextureDescriptor desc, FilterMode filter) => temporaries.Add(nameID);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer = 0, FilterMode filter = FilterMode.Point, RenderTextureFormat format = RenderTextureFormat.Default) => temporaries.Add(nameID);
        public void ReleaseTemporaryRT(int nameID) => temporaries.Remove(nameID);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) { }
        public void SetRenderTarget(RenderTargetIdentifier rt) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex = 0, int shaderPass = -1) { }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0, int shaderPass = -1) { }
        public void SetGlobalFloat(string name, float value) => Shader.SetGlobalFloat(name, value);
        public void SetGlobalFloat(int nameID, float value) => Shader.SetGlobalFloat(nameID, value);
        public void SetGlobalVector(string name, Vector4 value) => Shader.SetGlobalVector(name, value);
        public void SetGlobalVector(int nameID, Vector4 value) => Shader.SetGlobalVector(nameID, value);
        public void SetGlobalColor(string name, Color value) => Shader.SetGlobalColor(name, value);
        public void SetGlobalColor(int nameID, Color value) => Shader.SetGlobalColor(nameID, value);
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { }
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) { }
        public void SetGlobalMatrix(string name, Matrix4x4 value) => Shader.SetGlobalMatrix(name, value);
        public void SetGlobalMatrix(int nameID, Matrix4x4 value) => Shader.SetGlobalMatrix(nameID, value);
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
        public void Submit() { }
    }

    public static class CoreUtils
    {
        public static Material CreateEngineMaterial(string shaderPath) => CreateEngineMaterial(Shader.Find(shaderPath));
        public static Material CreateEngineMaterial(Shader shader) => shader == null ? null : new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
        public static void Destroy(Object obj) { if (obj != null) Object.Destroy(obj); }
    }
}
