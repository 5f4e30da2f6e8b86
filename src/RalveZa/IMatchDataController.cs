/*
 * Loads latest data into an IMatchDataProvider<D>, reporting data versions and a completed-load
 * count.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public partial interface IMatchDataController
	{
		int currentDataCompleteCount { get; }
		Dictionary<string, string> GetMatchDataVersions();
		void LoadLatest<T, D>(T dataProvider, string name, Action<string> callback) where T : IMatchDataProvider<D>;
	}
}
