// Stand-in of the Unity engine (not rebuilt): UnityEngine.Resources, read from the folder the host sets
// (PlayerLoop.resourcesPath; default: the repository's Resources/). A text file (.txt, .json, .bytes, .xml,
// .csv, .yaml, .html, .htm, .fnt) is a TextAsset; a .prefab file a GameObject tree and a .asset file a
// ScriptableObject, both in the placeholder text of Placeholders.cs. Art is not shipped: a request for any other
// type gets a blank placeholder of that type (a prefab: a blank GameObject, kept out of the scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".yaml", ".html", ".htm", ".fnt" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
            string file = FindFile(path);
            string extension = file == null ? null : Path.GetExtension(file).ToLowerInvariant();
            if (file != null && IsText(file) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) asset = ReadText(file);
            else if (extension == ".prefab" || extension == ".asset") asset = Placeholders.ObjectOf(ReadPlaceholder(path, file), systemTypeInstance);
            else if (systemTypeInstance == typeof(TextAsset)) asset = null;
            else asset = Placeholder(systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance, Path.GetFileName(path));
            loaded[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(PlayerLoop.resourcesPath, path);
            List<T> found = new List<T>();
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    T asset = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), typeof(T)) as T;
                    if (asset != null) found.Add(asset);
                }
            if (found.Count == 0 && typeof(T) != typeof(TextAsset)) found.Add((T)Placeholder(typeof(T), Path.GetFileName(path)));
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest { asset = Load<T>(path) };
            request.Begin();
            return request;
        }

        public static Object GetBuiltinResource(Type type, string path) { return Load("unity_builtin/" + path, type); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

        // Scene objects, active or not, and the assets loaded so far, in an array of the type asked for.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            IEnumerable<GameObject> objects = GameObject.sceneObjects.Concat(loaded.Values.OfType<GameObject>()).Concat(loaded.Values.OfType<Component>().Select(c => c.gameObject));
            foreach (GameObject go in objects.Distinct())
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            found.AddRange(loaded.Values.Where(o => o != null && !(o is GameObject) && !(o is Component) && type.IsInstanceOfType(o)));
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.Distinct().ToArray().CopyTo(result, 0);
            return result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Begin();
            return op;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(PlayerLoop.resourcesPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"));
        }

        // A .prefab or .asset file, read once (its text's "@name" is a file of the same folder).
        static Object ReadPlaceholder(string path, string file)
        {
            Object asset;
            if (loaded.TryGetValue(file, out asset)) return asset;
            string name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file);
            string folder = Path.GetDirectoryName(path.Replace('\\', '/'));
            Func<string, Type, Object> sibling = (n, t) => Load(string.IsNullOrEmpty(folder) ? n : folder + "/" + n, t);
            if (Path.GetExtension(file).ToLowerInvariant() == ".asset") return loaded[file] = Placeholders.ReadAsset(name, text, sibling);
            GameObject prefab;
            Action setFields = Placeholders.Read(name, text, true, sibling, out prefab);
            loaded[file] = prefab;
            setFields();
            return prefab;
        }

        static bool IsText(string file) { return textExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()); }

        static TextAsset ReadText(string file)
        {
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // A blank asset of the type asked for; a component comes on a blank GameObject outside the scene.
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true);
                Component component = go.AddComponent(type);
                Placeholders.Blank(go);
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { ScriptableObject so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (type.IsAbstract) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
