/*
 * Turns a match settings VO and the match metadata into a settings model, copying rule flags and
 * lists and collecting per-player settings from metadata entries whose key starts with the player
 * settings prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
	public class MatchSettingsModel {

		public bool objectPointsResetOnNewTurn;

		public bool objectPointsOnlyOnYourTurn;

		public MatchSettingsModel (MatchSettingsVO vo, Dictionary<string, string> matchMetadata) {

			if (vo == null) {
				throw new ArgumentNullException("vo");
			}

			this.vo = vo;

			this.id = vo.id;
			this.triggerIds = vo.trigger_ids;
			this.ai = vo.ai;

			// Copied into a new list, so editing objectiveIds leaves the VO's list unchanged;
			// triggerIds instead shares the VO's list.
			this.objectiveIds = new List<string> (vo.objective_ids);
			pointsScoring = vo.points_scoring;
			unitLootDrop = vo.unit_loot_drop;
			fundsActive = vo.funds_active;
			this.objectPointsResetOnNewTurn = vo.object_points_reset_on_new_turn;
			this.objectPointsOnlyOnYourTurn = vo.object_points_only_on_your_turn;

			List<string> keys = matchMetadata.Keys.Where (k => k.StartsWith (MatchVO.PLAYER_MATCH_SETTINGS_PREFIX)).ToList();

			if (keys.Count > 0)
			{
				// The player id is the key with the prefix removed; with no matching keys
				// playerMatchSettings stays null, which MatchModel handles when adding settings.
				playerMatchSettings = keys.ToDictionary (k => k.Replace(MatchVO.PLAYER_MATCH_SETTINGS_PREFIX, string.Empty), k => new PlayerMatchSettingsModel (JsonConvert.DeserializeObject<PlayerMatchSettingsVO> (matchMetadata[k])));
			}
		}

		public MatchSettingsVO vo { get; private set; }

		public string id { get; private set; }

		public List<string> triggerIds { get; set; }

		[Obsolete]
		public string weather { get; set; }

		public string ai { get; set; }

		public bool pointsScoring { get; set; }

		public bool unitLootDrop { get; set; }

		public bool fundsActive { get; set; }

		public Dictionary<string, PlayerMatchSettingsModel> playerMatchSettings { get; set; }

		public List<string> objectiveIds { get; private set; }
	}
}
