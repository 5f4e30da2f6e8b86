/*
 * Loads the data for one configured id through the injected manifest provider. Each file's text is
 * reported through OnDataLoaded, and completion through OnAllDataDownloaded. Setup must run before
 * LoadLatestFileData, which does nothing for any other load method.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using RalveZa.BattleCore;
using RalveZa.Utils;

namespace RalveZa
{
	public class MatchDataContainer : IMatchDataContainer
	{
        string dataId;
        DataLoadMethod dataLoadMethod;

        [Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		public MatchDataContainer()
		{
		}

        public void Setup(string dataId, DataLoadMethod dataLoadMethod)
        {
            this.dataId = dataId;
            this.dataLoadMethod = dataLoadMethod;
        }

        public void LoadLatestFileData(Action<string> OnDataLoaded, Action OnAllDataDownloaded)
        {
            if (this.dataLoadMethod == DataLoadMethod.latestOnly)
            {
                // With no manifest entry for the id the load fails, and nothing was delivered.
                this.manifestFileData.GetFileData(this.dataId).Then(data =>
                {
                    OnDataLoaded(data);
                    OnAllDataDownloaded();
                }).Fail(e => OnAllDataDownloaded());
            }
            else if (this.dataLoadMethod == DataLoadMethod.allVariations || this.dataLoadMethod == DataLoadMethod.allFilesForId)
            {
                // If no file matches, OnAllDataDownloaded is called at once.
                var files = this.manifestFileData.GetManifests(dataId);
                // Counts successful loads. Completion fires on the last one, for example the
                // second of two files, and is not reached if any load fails.
                int filesDownlaoded = 0;
                if (files.Count == 0)
                {
                    OnAllDataDownloaded();
                }
                foreach (var file in files)
                {
                   this.manifestFileData.GetManifestData(file).Then(outFile =>
                    {
                        // Passes stringData, which this call does not fill for a file loaded in
                        // zero format.
                        OnDataLoaded(outFile.stringData);

                        filesDownlaoded++;
                        if (filesDownlaoded >= files.Count)
                        {
                            OnAllDataDownloaded();
                        }
                    });
                }                
            }
        }
	}
}
