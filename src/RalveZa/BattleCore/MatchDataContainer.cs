using System;
using System.Collections.Generic;

namespace RalveZa.BattleCore
{
	/// <summary>
	/// Delivers the battle core's data of one data id from its manifest: the newest file of the id,
	/// or every file whose path matches it.
	/// </summary>
	public class MatchDataContainer : IMatchDataContainer
	{
		[Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		private string dataId;
		private DataLoadMethod dataLoadMethod;

		public void Setup(string dataId, DataLoadMethod dataLoadMethod)
		{
			this.dataId = dataId;
			this.dataLoadMethod = dataLoadMethod;
		}

		/// <summary>
		/// OnAllDataDownloaded follows the last file, and comes at once when no file matches.
		/// </summary>
		public void LoadLatestFileData(Action<string> OnDataLoaded, Action OnAllDataDownloaded)
		{
			if (dataLoadMethod == DataLoadMethod.SingleManifest)
			{
				manifestFileData.GetLatestFileData(dataId, data =>
				{
					OnDataLoaded(data);
					OnAllDataDownloaded();
				});
				return;
			}

			List<ManifestFileVO> files = manifestFileData.GetLatestManifests(dataId);
			int remaining = files.Count;
			if (remaining == 0)
			{
				OnAllDataDownloaded();
			}
			foreach (ManifestFileVO file in files)
			{
				manifestFileData.GetManifestData(file, data =>
				{
					OnDataLoaded(data);
					if (--remaining == 0)
					{
						OnAllDataDownloaded();
					}
				});
			}
		}
	}
}
