// Stand-in for Unity's rendering types: Renderer family (MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer, TrailRenderer), Material, Shader, Texture/RenderTexture, Sprite and
// Mesh/MeshFilter/CombineInstance. They hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Texture m_MainTexture;
        [NonSerialized] private Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { m_Shader = shader; name = "New Material"; }
        public Material(Material source) { m_Shader = source.m_Shader; m_Color = source.m_Color; m_MainTexture = source.m_MainTexture; m_Props = new Dictionary<string, object>(source.m_Props); name = source.name; }
        public Material() : this((Shader)null) { }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float GetFloat(string n) => m_Props.TryGetValue(n, out var v) && v is float f ? f : 0f;
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 2, m_Height = 2;
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private int[] m_Triangles = new int[0];
        [SerializeField] private Bounds m_Bounds;
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero); foreach (var v in m_Vertices) b.Encapsulate(v); m_Bounds = b;
        }
        /// <summary>
        /// mergeSubMeshes and subMeshIndex are ignored, and only vertices and triangles are copied
        /// into one triangle list; Unity with mergeSubMeshes false keeps a submesh per instance and
        /// also combines normals and UVs.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>(); var tris = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int off = verts.Count;
                foreach (var v in ci.mesh.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                foreach (var t in ci.mesh.m_Triangles) tris.Add(t + off);
            }
            m_Vertices = verts.ToArray(); m_Triangles = tris.ToArray(); RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// Returns the shared mesh itself and makes an empty one only when none is set; Unity's
        /// mesh getter first swaps in a copy owned by this filter, so edits don't reach other users
        /// of the shared mesh.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool m_OwnMaterials;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get; set; }
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>(); var lb = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                var b = new Bounds(transform.TransformPoint(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
        // As in Unity, reading material(s) gives this renderer its own copies of the shared ones.
        public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } set { m_Materials = new[] { value }; m_OwnMaterials = true; } }
        public Material[] materials
        {
            get
            {
                if (!m_OwnMaterials)
                    for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                m_OwnMaterials = true; return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value ?? new Material[0]; m_OwnMaterials = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private bool m_Emitting = true;
        public float time { get { return m_Time; } set { m_Time = value; } }
        public bool emitting { get { return m_Emitting; } set { m_Emitting = value; } }
        /// <summary>
        /// Empty here, as no trail points are kept; in Unity Clear removes every point of the
        /// trail.
        /// </summary>
        public void Clear() { }
    }
}
