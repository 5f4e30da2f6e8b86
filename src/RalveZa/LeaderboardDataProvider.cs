/*
 * Holds the record shapes for leaderboard entries and shop card odds, plus a provider that fetches
 * the "leaderboard" data file through the injected manifest file service, parses it as a JSON list
 * of LeaderboardVO and caches it. GetLeaderboardData returns the cached list in an already
 * dispatched promise, or falls back to Init while nothing is cached.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
	[Serializable]
	public class LeaderboardVO
	{
		public string id;
		public string name;
		public string type;
		public List<Dictionary<string, string>> reward_ids;
		public string achievement_tag_id;
		public long date_pending;
		public long date_begin;
		public long date_end;

	}

	[Serializable]
	public class ShopCardProbabilityVO
	{
		public string tag;
		public float weight;
		public string rarity;
	}

	[Serializable]
	public class ShopCardsVO
	{
		public long tier;
		public List<ShopCardProbabilityVO> available_cards;
	}

	public partial interface ILeaderboardDataProvider
	{
		Promise<List<LeaderboardVO>> Init();
	}

	public class LeaderboardDataProvider : ILeaderboardDataProvider
	{
		[Inject] public IManifestFileDataProvider manifestFileData { get; set; }

		/// <summary>
		/// Null until an Init fetch returns; GetLeaderboardData treats null as not yet loaded.
		/// </summary>
		private List<LeaderboardVO> _leaderboardData;

		public LeaderboardDataProvider()
		{
		}

		/// <summary>
		/// The list is cached after the first load. Calls made before that load finishes each start
		/// their own Init.
		/// </summary>
		public Promise<List<LeaderboardVO>> GetLeaderboardData()
		{
			if(_leaderboardData == null)
			{
				return Init();
			}
			Promise<List<LeaderboardVO>> promise = new Promise<List<LeaderboardVO>>();
			promise.Dispatch(_leaderboardData);
			return promise;
		}

		/// <summary>
		/// Every call re-reads the file and replaces the cached list.
		/// </summary>
		public Promise<List<LeaderboardVO>> Init()
		{
			Promise<List<LeaderboardVO>> promise = new Promise<List<LeaderboardVO>>();
			manifestFileData.GetFileData(GetDataId()).Then((data) => {
				// The cache is set before dispatch, so a handler that calls GetLeaderboardData
				// gets this list without a second fetch.
				_leaderboardData = JsonConvert.DeserializeObject<List<LeaderboardVO>>(data);
				promise.Dispatch(_leaderboardData);
			});

			return promise;
		}

		private string GetDataId()
		{
			return "leaderboard";
		}
	}
}
