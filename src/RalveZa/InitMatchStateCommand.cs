/*
 * Rebuilds a match's runtime state from a saved match-state record. It empties the state and the
 * model factories, copies scalar fields, then rebuilds tiles, terrain, movement-cost grids,
 * players, buildings, units, loot and tile overrides in that order. Later steps read what earlier
 * ones built: painted tiles are resolved against the freshly made grid, and building and override
 * setup write into movement-cost grids that exist only after SetupMoveCostGrids.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class InitMatchStateCommand : Command
	{
		[Inject] public ITerrainDataProvider terrainData { get; set; }
		[Inject] public ITerrainModelFactory terrainModelFactory { get; set; }
		[Inject] public IBuildingModelFactory buildingModelFactory { get; set; }
		[Inject] public IUnitModelFactory unitModelFactory { get; set; }
		[Inject] public ILootModelFactory lootModelFactory { get; set; }
		[Inject] public IMovementCostDataProvider movementCostData { get; set; }

		[Inject] public MatchStateInitParams initParams { get; set; }

		public override void Execute ()
		{
			MatchModel match = initParams.match;
			MatchStateModel matchState = match.state;
			MatchStateVO stateVO = initParams.matchStateVo;
			// Clearing first keeps a repeated initialisation from stacking new models onto old
			// ones.
			Cleanup(matchState);
			InitMatchState(matchState, match, stateVO);
		}

		void InitMatchState(MatchStateModel matchState, MatchModel match, MatchStateVO matchStateVO)
		{
			// Set basic properties
			matchState.currentTurn = matchStateVO.currentTurn;
			matchState.playerStates.Init(matchStateVO.currentPlayerIndex);
			matchState.nextBuildingUid = matchStateVO.nextBuildingUid;
			matchState.nextUnitUid = matchStateVO.nextUnitUid;
			matchState.nextLootUid = matchStateVO.nextLootUid;
			matchState.message = matchStateVO.message;
			matchState.DEBUG_DEPLOY_STYLE = matchStateVO.DEBUG_DEPLOY_STYLE;
			matchState.winnerId = matchStateVO.winnerId;
			matchState.isSurrender = matchStateVO.isSurrender;
			matchState.randomSeed = matchStateVO.randomSeed;
			// A new dictionary, so adding or removing keys on the state leaves the record's
			// dictionary unchanged.
			matchState.customData = new Dictionary<string, object>(matchStateVO.customData);

			// Initialization flow (order is important!)
			InitTileModels(match.map);
			InitTerrainModels(match.map);
			// Assigned after terrain creation, so the saved counter overwrites whatever value
			// InitTerrainModels left.
			matchState.nextTerrainUid = matchStateVO.nextTerrainUid;

			// Must come after terrain and before buildings and overrides: it reads each tile's
			// lookup, and UpdateFastLookUpForTile later writes into the grids it creates here.
			movementCostData.SetupMoveCostGrids(match.map.grid);

			InitPlayerModels(match, matchStateVO);
			InitBuildingModels(matchStateVO);
			InitUnitModels(matchStateVO);
			InitLootModels(matchStateVO);
			InitTileOverrides(matchState, matchStateVO);
		}

		void InitTileOverrides(MatchStateModel matchState, MatchStateVO matchStateVO)
		{
			for (int i = 0; i < matchStateVO.tileOverrides.Count; ++i)
			{
				TerrainStateVO stateVO = matchStateVO.tileOverrides[i];
				TerrainModel terrain = terrainModelFactory.CreateTerrainModel(stateVO);
				movementCostData.UpdateFastLookUpForTile(terrain.currentTile);
				matchState.tileOverrides.Add(terrain);
			}
		}

		void InitLootModels(MatchStateVO matchStateVO)
		{
			for (int i = 0; i < matchStateVO.lootStates.Count; ++i)
			{
				LootStateVO stateVO = matchStateVO.lootStates[i];
				lootModelFactory.CreateLootModel(stateVO);
			}
		}

		void InitUnitModels(MatchStateVO matchStateVO)
		{
			for (int i = 0; i < matchStateVO.unitStates.Count; i++)
			{
				UnitStateVO stateVO = matchStateVO.unitStates[i];
				// Units whose x is -1 are skipped and get no model.
				if (stateVO.x != -1)
				{
					UnitModel unit = unitModelFactory.CreateUnitModel(stateVO);
				}
			}
		}

		void InitBuildingModels(MatchStateVO matchStateVO)
		{
			foreach (TerrainStateVO stateVO in matchStateVO.buildingStates)
			{
				BuildingModel building = buildingModelFactory.CreateBuildingModel(stateVO);
				// Building tiles receive no terrain lookup during InitTerrainModels, so their
				// movement costs are filled in here.
				movementCostData.UpdateFastLookUpForTile(building.currentTile);
			}
		}

		static void InitPlayerModels(MatchModel match, MatchStateVO matchStateVO)
		{
			for (int i = 0; i < matchStateVO.playerStates.Count; i++)
			{
				PlayerStateVO playerStateVO = matchStateVO.playerStates[i];
				// Players are matched to saved states by position, so playerStates must list them
				// in the same order as match.players.
				PlayerModel player = match.players.GetPlayer(i);

				PlayerMatchSettingsModel playerMatchSettingsModel = null;

				// Settings stay null when the match has none, or has fewer entries than this
				// player's index plus one.
				if ((match.settings != null) && (match.settings.playerMatchSettings.Count > i))
				{
					playerMatchSettingsModel = match.settings.playerMatchSettings[player.id];
				}

				PlayerStateModel playerStateModel = new PlayerStateModel(player.id, playerStateVO, playerMatchSettingsModel);
				// Painted tile uids are resolved against the grid rebuilt by InitTileModels.
				playerStateModel.paintedTiles = playerStateVO.paintedTileIds.ConvertAll(uid => match.map.grid.GetTileByUid(uid));
				match.state.playerStates.Add(playerStateModel);
			}
		}

		void InitTileModels(MapModel map)
		{
			map.grid.Clear();

			for (int y = 0; y < map.height; ++y)
			{
				for (int x = 0; x < map.width; ++x)
				{
					// Row-major uid: on a 10-wide map, tile (3, 2) gets 2 * 10 + 3 = 23.
					int uid = y * map.width + x;
					TileModel tileModel = new TileModel(uid, x, y);
					map.grid.AddTile(tileModel);
				}
			}
		}

		void InitTerrainModels(MapModel map)
		{
			int requiredTileCount = map.grid.gridWidth * map.grid.gridHeight;
			// The map record must supply exactly one terrain location per tile; otherwise the
			// command is failed and no terrain is created.
			if (map.vo.terrain_locations.Count != requiredTileCount)
			{
				BattleCoreLogger.Error(string.Format("InitMapCommand: Expecting {0} tiles ({1}x{2}) but got {3}", requiredTileCount, map.grid.gridWidth, map.grid.gridHeight, map.vo.terrain_locations.Count));
				Fail();
				return;
			}

			for (int i = 0; i < map.vo.terrain_locations.Count; i++)
			{
				TerrainLocationVO terrainLocationVO = map.vo.terrain_locations[i];
				TerrainStateVO terrainStateVO = terrainLocationVO.ToStateVO();
				TerrainVO terrainVO = terrainData[terrainStateVO.id];

				// Building terrain is skipped here; buildings come from the saved buildingStates
				// instead.
				if (!terrainVO.isABuilding)
				{
					terrainModelFactory.CreateTerrainModel(terrainStateVO.id, terrainStateVO.x, terrainStateVO.y);
				}
			}
		}

		void Cleanup(MatchStateModel matchState)
		{
			matchState.playerStates.Clear();
			matchState.neutralBuildings.Clear();
			matchState.tileOverrides.Clear();
			matchState.loot.Clear();

			buildingModelFactory.CleanUp();
			unitModelFactory.CleanUp();
			lootModelFactory.CleanUp();
			terrainModelFactory.CleanUp();
		}
	}
}
