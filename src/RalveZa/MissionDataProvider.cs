/*
 * Supplies mission records from a single manifest and answers tag-based queries over them.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class MissionDataProvider : MatchDataProvider<MissionVO>, IMissionDataProvider
	{
		private static string LOCKED_TAG = "locked";

		protected override string GetDataId()
		{
			return "mission";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.SingleManifest;
		}

		/// <summary>
		/// Keeps missions tagged with missionType, then, if playerId is given, only those whose
		/// profile id equals it, and sorts them by sorting ascending. An empty result is logged as
		/// an error but still returned.
		/// </summary>
		public List<MissionVO> Filter(string missionType, string playerId = null)
		{
			var results = parsedData.Where(m => m.tag_ids.Contains(missionType)).ToList();
			if (playerId != null)
			{
				results = results.Where(m => m.spark_profile_id == playerId).ToList();
			}
			if (results.Count == 0)
			{
				BattleCoreLogger.Error(string.Format("Could not find any mission of type {0} and player ID {1}", missionType, playerId));
			}
			return results.OrderBy(m => m.sorting).ToList();
		}

		public bool IsMissionLocked(string missionId)
		{
			var mission = this[missionId];
			return mission.tag_ids.Contains(LOCKED_TAG);
		}
	}
}
