using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace RalveZa.BattleCore
{
	/// <summary>
	/// Serves the battle core's data files: from a folder holding manifest.json and the files it
	/// lists, or from a manifest whose files' contents are given in memory. A file is found under
	/// its outputPath.
	/// </summary>
	public class ManifestFileDataProvider : IManifestFileDataProvider
	{
		private ManifestVO<ManifestFileVO> manifest;
		private Func<ManifestFileVO, string> readFile;

		public void Init(DataBaseInfo dataBaseInfo, Action completeCallback)
		{
			manifest = dataBaseInfo.manifest;
			readFile = file => dataBaseInfo.dataBase[file.outputPath];
			completeCallback();
		}

		public void Init(string dataPath, Action completeCallback)
		{
			manifest = JsonConvert.DeserializeObject<ManifestVO<ManifestFileVO>>(File.ReadAllText(Path.Combine(dataPath, "manifest.json")));
			readFile = file => File.ReadAllText(Path.Combine(dataPath, file.outputPath));
			completeCallback();
		}

		/// <summary>
		/// The newest version of the file with this id. An id the manifest lacks is logged and
		/// never called back.
		/// </summary>
		public void GetLatestFileData(string dataId, Action<string> dataLoadedCallback)
		{
			ManifestFileVO file = manifest.files.Where(f => f.id == dataId).OrderBy(f => f.version).LastOrDefault();
			if (file == null)
			{
				BattleCoreLogger.Error("Manifest does not contain data for : " + dataId);
				return;
			}
			GetManifestData(file, dataLoadedCallback);
		}

		/// <summary>
		/// The newest version of each id among the files whose path matches dataId, where "*"
		/// stands for any text; for example "/map/*" gives every map.
		/// </summary>
		public List<ManifestFileVO> GetLatestManifests(string dataId)
		{
			Regex path = new Regex(dataId.Replace("*", ".*"));
			return manifest.files.Where(f => path.IsMatch(f.path))
				.GroupBy(f => f.id)
				.Select(versions => versions.OrderBy(f => f.version).Last())
				.ToList();
		}

		public void GetManifestData(ManifestFileVO file, Action<string> callback)
		{
			file.stringData = readFile(file);
			callback(file.stringData);
		}
	}
}
