// Stand-in of the Unity engine (not rebuilt): Material, Shader and MaterialPropertyBlock hold the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Material, Shader and MaterialPropertyBlock keep what is set on them in dictionaries, and
    /// each getter gives back only what its matching setter stored. Nothing reaches a renderer, so
    /// the Shader globals and global keywords are written and never read here, unlike Unity, where
    /// they feed every shader that uses them.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, object> p in source.properties) properties[p.Key] = p.Value;
            keywords.UnionWith(source.keywords);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public string[] shaderKeywords
        {
            get { return new List<string>(keywords).ToArray(); }
            set { keywords.Clear(); if (value != null) keywords.UnionWith(value); }
        }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        // Without the shader's list, a property is known once something was set on it.
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }

        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { properties[propertyName] = value; }
        public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
        public void SetTextureOffset(string propertyName, Vector2 value) { properties[propertyName + "_ST.offset"] = value; }
        public void SetTextureScale(string propertyName, Vector2 value) { properties[propertyName + "_ST.scale"] = value; }

        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", Vector2.zero); }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST.scale", Vector2.one); }

        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }

        T Get<T>(string propertyName, T fallback)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) && v is T ? (T)v : fallback;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        internal Shader() { }

        // Every shader name stands: the stand-in compiles nothing.
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static void SetGlobalColor(string propertyName, Color value) { globals[propertyName] = value; }
        public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = value; }
        public static void SetGlobalVector(string propertyName, Vector4 value) { globals[propertyName] = value; }
        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void Clear() { properties.Clear(); }

        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public Vector4 GetVector(string name) { object v; return properties.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
    }
}
