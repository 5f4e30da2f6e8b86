/*
 * Holds the changing state of one match: player states, neutral buildings, loot, tile overrides,
 * turn counters and uid counters, with a back reference to its MatchModel. ToStateVo flattens it
 * into a MatchStateVO, listing units and buildings separately and tagging each with its owner's
 * player index. The current player comes from the player state collection's index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class MatchStateModel
	{
		// turn state
		public MatchStateModel(MatchModel matchModel)
		{
			match = matchModel;
			// Starts with no player states and a current index of 0, so currentPlayerState is null
			// until states are added.
			playerStates = new PlayerStateCollection ();
			neutralBuildings = new List<BuildingModel> ();
			loot = new List<LootModel>();
			tileOverrides = new List<TerrainModel> ();
			customData = new Dictionary<string, object> ();
		}

		public MatchModel match { get; private set; }
		public Dictionary<string, object> customData { get; set; }
		public List<TerrainModel> tileOverrides { get; private set; }
		public PlayerStateCollection playerStates { get; private set; }		
		public List<BuildingModel> neutralBuildings { get; private set; }
		public List<LootModel> loot { get; private set; }
		public int currentTurn { get; set; }
		/// <summary>
		/// Two turns make a day: turns 0 and 1 are day 1, turns 2 and 3 are day 2.
		/// </summary>
		public int currentDay { get { return Mathf.FloorToInt (currentTurn / 2f) + 1; } }
		public string winnerId { get; set; }
		public bool isSurrender { get; set; }
		public GameOverReason gameOverReason { get; set; }
		public int nextTerrainUid { get; set; }
		public int nextBuildingUid { get; set; }
		public int nextUnitUid { get; set; }
		public int nextLootUid { get; set; }
		public int randomSeed { get; set; }
		public string message { get; set; }

		public int DEBUG_DEPLOY_STYLE { get; set; }

		public PlayerStateModel currentPlayerState
		{
			get 
			{ 
				return playerStates.currentPlayerState; 
			}
		}

		public MatchStateVO ToStateVo()
		{
			MatchStateVO vo = new MatchStateVO ();
			List<PlayerStateVO> playerStateVOs = new List<PlayerStateVO>();
			List<UnitStateVO> unitVOs = new List<UnitStateVO>();
			List<TerrainStateVO> buildingVOs = new List<TerrainStateVO> ();
			List<LootStateVO> lootVOs = new List<LootStateVO>();

			// for each player state
			for (int i = 0; i < playerStates.Count; i++) {
				var playerState = playerStates [i];
				playerStateVOs.Add (playerState.ToVO ());

				for (int j = 0; j < playerState.units.Count; j++) {
					UnitModel unit = playerState.units [j];
					unitVOs.Add (unit.ToStateVO (i));
				}

				for (int j = 0; j < playerState.buildings.Count; j++) {
					BuildingModel building = playerState.buildings [j];
					buildingVOs.Add (building.ToStateVO (i));
				}
			}

			// for each neutral building
			for (int i = 0; i < neutralBuildings.Count; i++) {
				BuildingModel building  = neutralBuildings [i];
				// Neutral buildings and tile overrides carry owner index -1.
				buildingVOs.Add (building.ToStateVO (-1));
			}


			// for each loot
			for (int i = 0; i < loot.Count; i++)
			{
				LootModel l = loot[i];
				lootVOs.Add(l.ToStateVO());
			}

			vo.tileOverrides = new List<TerrainStateVO>(tileOverrides.ConvertAll(tm => tm.ToStateVO(-1)));
			vo.currentPlayerIndex = playerStates.currentPlayerStateIndex;
			vo.playerStates = playerStateVOs;
			vo.unitStates = unitVOs;
			vo.buildingStates = buildingVOs;
			vo.lootStates = lootVOs;
			vo.currentTurn = currentTurn;
			vo.nextTerrainUid = nextTerrainUid;
			vo.nextBuildingUid = nextBuildingUid;
			vo.nextUnitUid = nextUnitUid;
			vo.nextLootUid = nextLootUid;
			vo.randomSeed = randomSeed;
			vo.message = message;
			vo.DEBUG_DEPLOY_STYLE = DEBUG_DEPLOY_STYLE;
			vo.winnerId = winnerId;
			vo.isSurrender = isSurrender;
			// A new dictionary, so later changes to customData's keys don't reach the VO, though
			// the values themselves are shared.
			vo.customData = new Dictionary<string, object> (customData);

			return vo;
		}

		/// <summary>
		/// True when the match metadata contains the no-deck tag key, whatever its value.
		/// </summary>
		public bool HasNoDeck()
		{
			return match.vo.metadata.ContainsKey(MissionVO.TAG_ID_NO_DECK);
		}
	}
}
