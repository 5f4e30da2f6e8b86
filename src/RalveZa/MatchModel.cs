/*
 * Builds the match model from its match and map value objects, resolving state and type ids
 * through registries and wrapping each player VO. Settings are built only when the VO carries a
 * settings JSON string, and the methods that use settings dereference them without a null check.
 * Player settings live both in the VO metadata and in the settings model; AddPlayerMatchSettings
 * updates both, then recomputes every player's color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace RalveZa
{
	public class MatchModel
	{
		public MatchModel (MatchVO matchVO, MapVO mapVO)
		{
			this.vo = matchVO;
			id = matchVO.match_id;

			serverState = MatchServerState.GetById (matchVO.state);
			type = MatchType.GetById (matchVO.match_type);

			map = new MapModel (mapVO);

			players = new PlayerCollection ();
			foreach (PlayerVO playerVO in matchVO.players) {
				var player = new PlayerModel (playerVO);
				players.Add (player);
			}

			turnActions = new ListPlayerCommandContainer ();

			state = new MatchStateModel (this);

			winnerId = matchVO.winner_id;
			isSurrender = matchVO.is_surrender;

			if (!string.IsNullOrEmpty(matchVO.match_settings))
			{
				settings = new MatchSettingsModel (JsonConvert.DeserializeObject<MatchSettingsVO> (matchVO.match_settings), matchVO.metadata);
				SetPlayerColors ();
			}
		}

		public MatchVO vo { get; set; }
		public string winnerId { get; set; }
		public bool isSurrender { get; set; }
		public string id { get; private set; }
		public MatchServerState serverState { get; private set; }
		public MatchType type { get; private set; }
		public MapModel map { get; private set; }
		public PlayerCollection players { get; private set; }
		public IPlayerCommandContainer turnActions { get; private set; }
		public MatchStateModel state { get; private set; }
		public MatchSettingsModel settings { get; private set; }

		public void AddPlayerMatchSettings(string playerId, PlayerMatchSettingsVO playerSettings)
		{
			// Keeps the metadata in step with the model, since MatchSettingsModel rebuilds player
			// settings from these same prefixed keys.
			vo.metadata [MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + playerId] = JsonConvert.SerializeObject (playerSettings);
			if (settings.playerMatchSettings == null)
			{
				settings.playerMatchSettings = new Dictionary<string, PlayerMatchSettingsModel>();
			}
			settings.playerMatchSettings[playerId] = new PlayerMatchSettingsModel (playerSettings);

			SetPlayerColors ();
		}

		void SetPlayerColors()
		{
			// Needs setup done and at least as many settings entries as players; a player id
			// missing from the dictionary still throws KeyNotFoundException.
			if (vo.playerSetupDone && settings.playerMatchSettings != null && settings.playerMatchSettings.Count >= players.Count)
			{
				// Each player's color is chosen from the previous player's chosen index, starting
				// at -1, in collection order.
				long prevSelectedIndex = -1;
				foreach (PlayerModel player in players)
				{
					var playerSetting = settings.playerMatchSettings [player.id];
					prevSelectedIndex = playerSetting.selectedColorIndex = playerSetting.vo.GetColor (prevSelectedIndex);
				}
			}
		}

		public TileModel GetSensoSpawnTile(PlayerStateModel player)
		{
			if (settings.vo.senso_spawn_positions != null && settings.vo.senso_spawn_positions.Count == 2)
			{
				int playerIdx = players.GetPlayerIndex(player.id);
				LocationVO loc = settings.vo.senso_spawn_positions [playerIdx];
				return map.grid.GetTileAt(loc.x, loc.y);
			}
			else
			{
				// Without exactly two spawn positions, the spawn tile sits next to the player's
				// "hq" building, one step toward the map's middle along its longer axis; no hq
				// yields null.
				BuildingModel hq = player.buildings.Find(b => b.id == "hq");
				if (hq == null)
				{
					return null;
				}

				var hqx = hq.currentTile.position.x;
				var hqy = hq.currentTile.position.y;

				var gw = map.grid.gridWidth;
				var gh = map.grid.gridHeight;

				// Example: on a 10 by 16 grid half the height is 8, so an hq at y 2 gives y 3 and
				// an hq at y 14 gives y 13.
				if (gw < gh)
				{
					int senseHgt = (hqy < (gh >> 1)) ? hqy + 1 : hqy - 1;
					return map.grid.GetTileAt(hqx, senseHgt);
				}
				else
				{
					int senseWidth = (hqx < (gw >> 1)) ? hqx + 1 : hqx - 1;
					return map.grid.GetTileAt(senseWidth, hqy);
				}
			}
		}

		public List<string> CurrentPlayerUnitIds ()
		{
			PlayerStateModel player = state.currentPlayerState;
			PlayerMatchSettingsModel playerSettings = settings.playerMatchSettings [player.id];
			Dictionary<string, string> unitClassIdToUnitDataRefs = settings.playerMatchSettings [player.id].unitClassIdToUnitDataRefs;
			// Keeps the entries whose class id is in the deck's unit classes or supers and returns
			// their data refs, one per kept class.
			IEnumerable<KeyValuePair<string, string>> unitDataRefsOfInterest = unitClassIdToUnitDataRefs.Where (unitDataRef => { return playerSettings.unitDeck.unitClasses.Contains (unitDataRef.Key) || playerSettings.unitDeck.supers.Contains (unitDataRef.Key); });
			List<string> unitsForCurrentPlayer = unitDataRefsOfInterest.ToDictionary (kv => kv.Key, kv => kv.Value).Values.ToList ();

			return unitsForCurrentPlayer;
		}

		public int GetCheapestUnitCost (IUnitDataProvider unitData)
		{
			List<string> currentPlayerUnitIds = CurrentPlayerUnitIds ();
			var unitDatas = unitData.Where (unit => currentPlayerUnitIds.Contains (unit.id));

			// Min throws InvalidOperationException when no provider unit matches.
			return unitDatas.Min (minCostUnit => minCostUnit.deploy_cost);
		}
	}
}
