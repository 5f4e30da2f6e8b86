// Stand-in of the Unity engine (not rebuilt): textures, meshes and the graphics calls. They hold the values
// set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();

        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }

        readonly int depth;
        readonly RenderTextureFormat format;
        public bool autoGenerateMips { get; set; } = true;
        public bool isPowerOfTwo { get; set; }

        /// <summary>
        /// Allocates nothing and always returns true in this stub, where Unity creates the texture
        /// on the graphics device.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            RenderTexture rt = pool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer);
            if (rt == null) return new RenderTexture(width, height, depthBuffer);
            pool.Remove(rt);
            return rt;
        }

        /// <summary>
        /// Pooled textures stay in this stub's list until GetTemporary takes them back, whereas
        /// Unity frees temporaries left unused for a few frames.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) pool.Add(temp); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }

        // Each vertex's normal: the normalized sum of the normals of the triangles it belongs to.
        public void RecalculateNormals()
        {
            Vector3[] v = vertices, n = new Vector3[v.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        /// <summary>
        /// Does nothing in this stub, so the mesh stays readable even with markNoLongerReadable
        /// true, unlike Unity, which then frees the CPU-side copy.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public static class LightmapSettings
    {
        static LightmapData[] lightmapData = new LightmapData[0];
        public static LightmapData[] lightmaps { get { return (LightmapData[])lightmapData.Clone(); } set { lightmapData = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; } }
    }

    public class Font : Object { }
}
