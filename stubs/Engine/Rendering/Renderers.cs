// Stand-in for UnityEngine's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer), MeshFilter, Mesh and LODGroup: they keep what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] slots = new Material[0];
        MaterialPropertyBlock block;
        Bounds? boundsOverride;

        public bool enabled { get; set; } = true;


        public Material sharedMaterial
        {
            get => slots.Length > 0 ? slots[0] : null;
            set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])slots.Clone();
            set => slots = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // The first read of material(s) swaps the shared material for a copy owned by this renderer, as Unity does.
        Material Instance(int i)
        {
            Material m = slots[i];
            if (m == null || ReferenceEquals(m.instanceOwner, this)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
            slots[i] = copy;
            return copy;
        }
        public Material material
        {
            get => slots.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < slots.Length; i++) Instance(i); return (Material[])slots.Clone(); }
            set => sharedMaterials = value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            block?.store.CopyInto(properties.store);
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            properties.store.CopyInto(block.store);
        }

        /// <summary>
        /// SpriteRenderer and LineRenderer inherit this as well, so their bounds here come from a
        /// MeshFilter on the same object, or are a zero-size box at the position when there is
        /// none, unlike Unity, which bounds the sprite or the line's points.
        /// </summary>
        internal virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;
        // World-space box around the mesh bounds under the object's transform.
        public Bounds bounds
        {
            get
            {
                if (boundsOverride.HasValue) return boundsOverride.Value;
                Mesh m = BoundsMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = m.bounds;
                Vector3 c = lb.center, e = lb.extents;
                var result = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                    result.Encapsulate(transform.TransformPoint(corner));
                }
                return result;
            }
            set => boundsOverride = value;
        }
    }

    /// <summary>
    /// No members of its own in this stub, unlike Unity's MeshRenderer, which adds settings such as
    /// additionalVertexStreams.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        float[] weights = new float[0];
        public Mesh sharedMesh { get; set; }
        internal override Mesh BoundsMesh => sharedMesh;


        public void SetBlendShapeWeight(int index, float value)
        {
            if (index >= weights.Length) Array.Resize(ref weights, index + 1);
            weights[index] = value;
        }
        public float GetBlendShapeWeight(int index) => index < weights.Length ? weights[index] : 0f;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public sealed class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get => points.Count;
            set { while (points.Count > value) points.RemoveAt(points.Count - 1); while (points.Count < value) points.Add(Vector3.zero); }
        }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Count; i++) points[i] = positions[i]; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        public Mesh sharedMesh { get => shared; set => shared = value; }
        // Reading mesh gives this filter its own copy of the shared mesh, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (shared == null || ReferenceEquals(shared.instanceOwner, this)) return shared;
                var copy = new Mesh { name = shared.name + " Instance", instanceOwner = this };
                copy.CopyFrom(shared);
                shared = copy;
                return copy;
            }
            set => shared = value;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Unity's LODGroup, which holds LOD levels, size and fade settings;
    /// nothing switches levels here.
    /// </summary>
    public sealed class LODGroup : Component
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
}
