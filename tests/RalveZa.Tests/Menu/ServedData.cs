using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using RalveZa.BattleCore;
using strange.extensions.promise.impl;

namespace RalveZa.Tests
{
    /// <summary>
    /// The game data the server stand-in serves (its data manifest's files), handed to a data provider in place of
    /// the files the client downloads.
    /// </summary>
    public class ServedData : RalveZa.IManifestFileDataProvider
    {
        private readonly Dictionary<string, string> files;

        public ServedData(GameServer.Server server)
        {
            var manifest = JsonConvert.DeserializeObject<RalveZa.BattleCore.ManifestVO<ManifestFileVO>>(Encoding.UTF8.GetString(server.content.Get("data/manifest.json")));
            // Keyed by file id; a duplicate id in the manifest makes ToDictionary throw here.
            files = manifest.files.ToDictionary(file => file.id, file => Encoding.UTF8.GetString(server.content.Get(file.path)));
        }

        public Promise Init() { var done = new Promise(); done.Dispatch(); return done; }

        public void ReleaseData() { }

        public Promise<ManifestFileVO> GetManifestData(ManifestFileVO file) { return GetFileManifestData(file.id); }

        /// <summary>
        /// An unknown id throws KeyNotFoundException from the dictionary rather than rejecting the
        /// promise.
        /// </summary>
        public Promise<string> GetFileData(string dataId) { var data = new Promise<string>(); data.Dispatch(files[dataId]); return data; }

        public Promise<ManifestFileVO> GetFileManifestData(string dataId)
        {
            var file = new Promise<ManifestFileVO>();
            file.Dispatch(File(dataId));
            return file;
        }

        private ManifestFileVO File(string dataId)
        {
            return new ManifestFileVO { id = dataId, stringData = files[dataId], supportedTypes = DataSerializerType.JSON };
        }

        public List<ManifestFileVO> GetManifests(string dataId)
        {
            // Only * acts as a wildcard: it becomes .*, and the pattern is anchored at both ends,
            // so "units_*" matches "units_tank" but not "my_units_tank". Other regex characters in
            // dataId, such as a dot, keep their regex meaning.
            return files.Keys.Where(id => Regex.IsMatch(id, "^" + dataId.Replace("*", ".*") + "$")).Select(File).ToList();
        }
    }
}
