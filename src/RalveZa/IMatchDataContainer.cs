/*
 * Set up with a data id and load method, then loads latest files.
 */
using System;

namespace RalveZa
{
	public interface IMatchDataContainer
	{
		void Setup(string dataId, DataLoadMethod dataLoadMethod);
		void LoadLatestFileData(Action<string> OnDataLoaded, Action OnAllDataDownloaded);
	}
}
