// Stand-in of the Unity engine (not rebuilt): renderers. They hold the values set on them and draw nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
        public int sortingOrder { get; set; }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { SetFirst(value); } }

        // Unity gives this renderer its own copies of its materials the first time they are asked for.
        public Material[] materials
        {
            get { OwnMaterials(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; owned = true; }
        }

        public Material material
        {
            get { OwnMaterials(); return sharedMaterial; }
            set { SetFirst(value); owned = true; }
        }

        // No property block is ever set on a renderer here: dest comes back empty.
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); }

        bool owned;

        void OwnMaterials()
        {
            if (owned) return;
            owned = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) { m_Materials[i] = new Material(m_Materials[i]); m_Materials[i].name += " (Instance)"; }
        }

        void SetFirst(Material value)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        /// <summary>
        /// The body is empty, so the mesh passed in is left unchanged, unlike Unity, which fills it
        /// with a snapshot of the skinned mesh's current pose.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        float startWidth = 1f, endWidth = 1f;
        Color startColor = Color.white, endColor = Color.white;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPositions(Vector3[] positions) { this.positions = (Vector3[])positions.Clone(); }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// Reading this copies nothing here, unlike Unity, which duplicates the shared mesh on
        /// first access.
        /// </summary>
        public Mesh mesh { get; set; }
    }
}
