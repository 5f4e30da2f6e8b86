// Stand-in of the Unity engine (not rebuilt): AssetBundle and Caching. Unity's bundle format is not read
// here: a bundle's bytes are taken as a zip archive of its assets, where an image (.png, .jpg, .tga) is a blank
// Texture2D, a sound (.wav, .ogg, .mp3) a blank AudioClip, a prefab (.prefab, in the placeholder text of Placeholders.cs: its components, their field values
// and its children) a blank GameObject tree, an asset (.asset) its ScriptableObject, and any other file a TextAsset; other bytes make one TextAsset. An asset the bundle lacks is a blank
// GameObject placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga" };
        static readonly string[] soundExtensions = { ".wav", ".ogg", ".mp3" };
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        Object main;

        internal AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] bytes, string url)
        {
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(url ?? "") };
            bool zip = bytes.Length > 3 && bytes[0] == 'P' && bytes[1] == 'K';
            if (zip)
            {
                List<Action> fieldsToSet = new List<Action>();
                using (ZipArchive archive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                    {
                        MemoryStream content = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(content);
                        string assetName = Path.GetFileNameWithoutExtension(entry.Name);
                        string extension = Path.GetExtension(entry.Name).ToLowerInvariant();
                        Object asset = imageExtensions.Contains(extension) ? Resources.Placeholder(typeof(Texture2D), assetName)
                            : soundExtensions.Contains(extension) ? Resources.Placeholder(typeof(AudioClip), assetName)
                            : extension == ".prefab" ? (Object)bundle.Prefab(assetName, new TextAsset(content.ToArray()).text, fieldsToSet)
                            : extension == ".asset" ? (Object)Placeholders.ReadAsset(assetName, new TextAsset(content.ToArray()).text, (n, t) => null)
                            : new TextAsset(content.ToArray()) { name = assetName };
                        bundle.assets[entry.FullName] = asset;
                        bundle.assets[Path.ChangeExtension(entry.FullName, null)] = asset;
                        bundle.assets[entry.Name] = asset;
                        bundle.assets[asset.name] = asset;
                        if (bundle.main == null) bundle.main = asset;
                    }
                foreach (Action setFields in fieldsToSet) setFields();
            }
            else bundle.main = new TextAsset(bytes) { name = bundle.name };
            Caching.cached.Add(url ?? "");
            return bundle;
        }

        // A prefab: a blank GameObject tree outside the scene; its fields are set once all the bundle's assets are
        // read, as "@name" names another of them.
        GameObject Prefab(string name, string text, List<Action> fieldsToSet)
        {
            GameObject prefab;
            fieldsToSet.Add(Placeholders.Read(name, text, true, (n, t) => { Object a; return assets.TryGetValue(n, out a) ? a : null; }, out prefab));
            return prefab;
        }

        public Object mainAsset { get { return main ?? (main = Resources.Placeholder(typeof(GameObject), name)); } }

        Object Asset(string name)
        {
            Object asset;
            if (!assets.TryGetValue(name ?? "", out asset) && !assets.TryGetValue(Path.GetFileNameWithoutExtension(name ?? ""), out asset))
                assets[name ?? ""] = asset = Resources.Placeholder(typeof(GameObject), Path.GetFileNameWithoutExtension(name ?? ""));
            return asset;
        }

        public Object[] LoadAssetWithSubAssets(string name) { return new[] { Asset(name) }; }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            AssetBundleRequest request = new AssetBundleRequest { asset = Asset(name) };
            request.Begin();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Bundles fetched in this run count as cached.
    public static class Caching
    {
        internal static readonly HashSet<string> cached = new HashSet<string>();

        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { return cached.Contains(url); }
    }
}
