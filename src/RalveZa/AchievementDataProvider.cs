/*
 * Loads the achievement list from the game data file whose manifest id is "achievement", keeps it,
 * and enumerates it; until a load finishes, enumeration yields the empty starting list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.promise.impl;
using RalveZa.BattleCore;

namespace RalveZa
{
	/// <summary>
	/// The achievements of the game data, in their order there.
	/// </summary>
	public class AchievementDataProvider : IAchievementDataProvider
	{
		private List<AchievementVO> achievementData = new List<AchievementVO>();

		[Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		public void Init(Action completeCallback)
		{
			// Adapts the promise to a plain callback; the loaded list itself is not passed on.
			Init().Then(delegate(List<AchievementVO> data)
			{
				completeCallback();
			});
		}

		/// <summary>
		/// Chains the manifest lookup and deserialization; the list is stored before the promise is
		/// dispatched, so Then handlers can already enumerate the provider.
		/// </summary>
		public Promise<List<AchievementVO>> Init()
		{
			var promise = new Promise<List<AchievementVO>>();
			manifestFileData.GetFileManifestData(GetDataId()).Then(delegate(ManifestFileVO fileVO)
			{
				GameDataFetcher.DeserializeData<List<AchievementVO>>(fileVO).Then(delegate(List<AchievementVO> parsed)
				{
					achievementData = parsed;
					promise.Dispatch(parsed);
				});
			});
			return promise;
		}

		public static string GetDataId()
		{
			return "achievement";
		}

		public IEnumerator<AchievementVO> GetEnumerator()
		{
			return achievementData.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
