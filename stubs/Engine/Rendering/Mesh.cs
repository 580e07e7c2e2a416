// Stand-in for UnityEngine.Mesh: vertex data, triangles and blend shapes are kept; normals and bounds are really recalculated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object, ICloneFixup
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] cols = new Color[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        List<(string name, float weight, Vector3[] deltaVertices)> shapes = new List<(string, float, Vector3[])>();

        internal MeshFilter instanceOwner;

        public Mesh() { }

        void ICloneFixup.AfterClone() { instanceOwner = null; CopyFrom(this); }

        internal void CopyFrom(Mesh src)
        {
            verts = (Vector3[])src.verts.Clone(); norms = (Vector3[])src.norms.Clone(); tans = (Vector4[])src.tans.Clone();
            uv0 = (Vector2[])src.uv0.Clone(); uv1 = (Vector2[])src.uv1.Clone(); cols = (Color[])src.cols.Clone();
            subMeshes = src.subMeshes.Select(t => (int[])t.Clone()).ToList();
            shapes = src.shapes.ToList();
            bounds = src.bounds; indexFormat = src.indexFormat;
        }

        public IndexFormat indexFormat { get; set; }
        public Bounds bounds { get; set; }
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uv0.Clone(); set => uv0 = (Vector2[])value.Clone(); }
        public int[] triangles
        {
            get => subMeshes.SelectMany(t => t).ToArray();
            // Unlike Unity, which logs an error and rejects triangle indices that point past the
            // vertex array, this setter stores any indices without checking them.
            set { subMeshes = new List<int[]> { (int[])value.Clone() }; RecalculateBounds(); }
        }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored: every array is emptied and the bounds are zeroed either
        /// way, while Unity uses the flag to decide whether the vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0]; uv0 = new Vector2[0]; uv1 = new Vector2[0]; cols = new Color[0];
            subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the normalized sum of the area-weighted normals of the triangles that use it.
        public void RecalculateNormals()
        {
            var sum = new Vector3[verts.Length];
            foreach (var tris in subMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    Vector3 n = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                    sum[a] += n; sum[b] += n; sum[c] += n;
                }
            for (int i = 0; i < sum.Length; i++) sum[i] = sum[i].normalized;
            norms = sum;
        }
        public int GetBlendShapeIndex(string blendShapeName) => shapes.FindIndex(s => s.name == blendShapeName);
    }
}
