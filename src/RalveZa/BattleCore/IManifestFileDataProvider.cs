/*
 * Provider set up from either a DataBaseInfo or a data path, then giving manifest lists and,
 * through callbacks, file contents for a data id.
 */
using System;
using System.Collections.Generic;

namespace RalveZa.BattleCore
{
	public interface IManifestFileDataProvider
	{
		void Init(DataBaseInfo dataBaseInfo, Action completeCallback);
		void Init(string dataPath, Action completeCallback);
		void GetLatestFileData(string dataId, Action<string> dataLoadedCallback);
		List<ManifestFileVO> GetLatestManifests(string dataId);
		void GetManifestData(ManifestFileVO file, Action<string> callback);
	}
}
