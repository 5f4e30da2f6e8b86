// Stand-in of the game's server (not rebuilt): the files it serves, from its content folder:
//   config.properties          the config (properties the client loads over its defaults)
//   data/<id>.<ext>            game data; the data manifest lists each file under its id (its path less the
//                              extension), version 1, variation "a", hashed by its content (stored by the
//                              client as <id>/<hash>.json); an entry with "window_days" is served as in play
//                              from the current day for that many days (Windowed)
//   bundles.json               the bundles: [{ "name", "assetType", "downloadPriority", "files": [...] }], each file
//                              under bundles/; a bundle is served as a zip of its files (as the engine stand-in
//                              reads bundles), under a guid made of its name and content
//   new-player.json            what a new player starts with (Player's fields)
// and the items that tell the client where these are (the app manifests).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Content
    {
        public readonly string root;
        readonly string baseUrl;

        public Content(string root, string baseUrl)
        {
            this.root = Path.GetFullPath(root);
            this.baseUrl = baseUrl;
        }

        /// <summary>
        /// The app manifests, as the client asks for them: where its data (for its data branch and environment
        /// version), config and bundles are.
        /// </summary>
        public List<JObject> AppManifests(string dataBranch, string environmentVersion)
        {
            string[][] urls =
            {
                new[] { "app_data_base_url", baseUrl },
                new[] { "app_data_manifest_url", baseUrl + "data/environments/" + dataBranch + "/client-" + environmentVersion + ".json" },
                new[] { "app_data_config_url", baseUrl + "config.properties" },
                new[] { "app_bundle_base_url", baseUrl },
                new[] { "app_bundle_manifest_url", baseUrl + "bundles/manifest.json" }
            };
            return urls.Select(u => new JObject { ["item_id"] = u[0], ["tag_ids"] = new JArray(u[0]), ["data"] = u[1], ["quantity"] = 1 }).ToList();
        }

        /// <summary>The bytes of what the path names, or null when there is nothing there.</summary>
        public byte[] Get(string path)
        {
            if (path.StartsWith("data/environments/")) return Json(Environment());
            if (path == "data/manifest.json") return Json(DataManifest());
            if (path == "bundles/manifest.json") return Json(BundleManifest());
            if (path.StartsWith("bundles/bundles/")) return Bundle(Path.GetFileNameWithoutExtension(path));
            if (path.StartsWith("data/")) return Windowed(Read(path));
            if (path == "config.properties") return Read(path);
            return null;
        }

        /// <summary>The ids of the game data's maps (data/map/), in order.</summary>
        public IEnumerable<string> Maps()
        {
            string maps = Path.Combine(root, "data", "map");
            return Directory.Exists(maps) ? Directory.GetFiles(maps).Select(Path.GetFileNameWithoutExtension).OrderBy(id => id) : Enumerable.Empty<string>();
        }

        /// <summary>The entry of the id in a game data list (data/<file>.json), or null.</summary>
        public JToken Data(string file, string id)
        {
            return List(file).FirstOrDefault(u => (string)u["id"] == id);
        }

        /// <summary>The entries of a game data list (data/<file>.json).</summary>
        public IEnumerable<JToken> List(string file)
        {
            byte[] data = Get("data/" + file + ".json");
            return data == null ? Enumerable.Empty<JToken>() : JArray.Parse(Encoding.UTF8.GetString(data));
        }

        public JObject NewPlayer()
        {
            byte[] start = Read("new-player.json");
            return start == null ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(start));
        }

        byte[] Read(string path)
        {
            string file = Path.GetFullPath(Path.Combine(root, path));
            return file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        static byte[] Json(JToken value)
        {
            return Encoding.UTF8.GetBytes(value.ToString(Formatting.None));
        }

        /// <summary>
        /// A data list's entries with "window_days" are served in play from the start of the current day (UTC) for
        /// that many days: their date_begin (and date_pending) is that start, their date_end the window's end.
        /// </summary>
        static byte[] Windowed(byte[] data)
        {
            if (data == null || !Encoding.UTF8.GetString(data).Contains("\"window_days\"")) return data;
            JArray list = JArray.Parse(Encoding.UTF8.GetString(data));
            const long day = 24 * 60 * 60 * 1000;
            long start = Player.Now() - Player.Now() % day;
            foreach (JObject entry in list.OfType<JObject>().Where(e => e["window_days"] != null))
            {
                entry["date_begin"] = start;
                if (entry["date_pending"] != null) entry["date_pending"] = start;
                entry["date_end"] = start + (long)entry["window_days"] * day;
            }
            return Json(list);
        }

        static string Hash(byte[] bytes)
        {
            using (SHA1 sha = SHA1.Create()) return string.Concat(sha.ComputeHash(bytes).Select(b => b.ToString("x2")));
        }

        // The data manifest's own entry (the environment file points at it).
        JObject Environment()
        {
            byte[] manifest = Json(DataManifest());
            string hash = Hash(manifest);
            return new JObject { ["id"] = "client", ["version"] = 1, ["variation"] = "a", ["path"] = "data/manifest.json", ["hash"] = hash, ["outputPath"] = "manifests/" + hash + ".json" };
        }

        JObject DataManifest()
        {
            string data = Path.Combine(root, "data");
            JArray files = new JArray();
            if (Directory.Exists(data))
                foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string relative = Path.GetRelativePath(data, file).Replace('\\', '/');
                    string hash = Hash(Windowed(File.ReadAllBytes(file)));
                    string id = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
                    files.Add(new JObject
                    {
                        ["id"] = id, ["version"] = 1, ["variation"] = "a", ["path"] = "data/" + relative, ["hash"] = hash,
                        ["outputPath"] = id + "/" + hash + ".json"
                    });
                }
            return new JObject { ["version"] = 1, ["branch"] = "main", ["files"] = files };
        }

        List<JObject> Bundles()
        {
            byte[] list = Read("bundles.json");
            return list == null ? new List<JObject>() : JArray.Parse(Encoding.UTF8.GetString(list)).Cast<JObject>().ToList();
        }

        static string Guid(JObject bundle, byte[] zip)
        {
            return Hash(Encoding.UTF8.GetBytes((string)bundle["assetType"] + "/" + (string)bundle["name"] + "/" + Hash(zip)));
        }

        JObject BundleManifest()
        {
            JArray assets = new JArray();
            foreach (JObject bundle in Bundles())
                assets.Add(new JObject
                {
                    ["guid"] = Guid(bundle, Zip(bundle)), ["name"] = bundle["name"], ["assetType"] = bundle["assetType"],
                    ["downloadPriority"] = bundle["downloadPriority"] ?? 0
                });
            return new JObject { ["channel"] = "main", ["version"] = 1, ["maxQuality"] = 0, ["assets"] = assets };
        }

        byte[] Bundle(string guid)
        {
            foreach (JObject bundle in Bundles())
            {
                byte[] zip = Zip(bundle);
                if (Guid(bundle, zip) == guid) return zip;
            }
            return null;
        }

        // The bundle's files, each under its name, in a zip (entries stamped alike so the bytes stay the same).
        byte[] Zip(JObject bundle)
        {
            MemoryStream bytes = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(bytes, ZipArchiveMode.Create, true))
                foreach (JToken file in (JArray)bundle["files"] ?? new JArray())
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName((string)file));
                    entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    byte[] content = Read("bundles/" + (string)file);
                    using (Stream s = entry.Open()) s.Write(content, 0, content.Length);
                }
            return bytes.ToArray();
        }
    }
}
