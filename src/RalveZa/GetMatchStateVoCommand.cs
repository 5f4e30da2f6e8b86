/*
 * Builds the starting match state when none was supplied. It merges map buildings with the
 * settings' initial buildings, creates the pre-placed units, picks one loot spot per loot group,
 * and sets each player's funds, objectives and HQ unit list. The order in CreateNewMatchStateVO
 * matters. Buildings come first because they fill tileOverrides, whose count seeds nextTerrainUid.
 * Units come before players because player HQ lists are taken from the unit states. Units and
 * buildings both go through CreateNewUnit, which resolves the data id and reads hp from a unit
 * model.
 */
using System.Linq;
using strange.extensions.command.impl;

namespace RalveZa {
    public class GetMatchStateVoCommand : Command {
        [Inject] public ITerrainDataProvider terrainData { get; set; }
        [Inject] public ILootDataProvider lootData { get; set; }
        [Inject] public IUnitDataProvider unitData { get; set; }
        [Inject] public IUnitModelFactory unitModelFactory { get; set; }
        [Inject] public MatchStateInitParams initParams { get; set; }

        /// <summary>
        /// A supplied matchStateVo and its isNewMatch flag are left untouched; only a missing state
        /// is generated and marked as new.
        /// </summary>
        public override void Execute() {
            if (initParams.matchStateVo == null) {
                initParams.matchStateVo = CreateNewMatchStateVO(initParams.match);
                initParams.isNewMatch = true;
            }
        }

        MatchStateVO CreateNewMatchStateVO(MatchModel match) {
            var res = new MatchStateVO();
            res.buildingStates = InitBuildingModels(match.map.vo.terrain_locations, match.settings.vo.buildings_initial, res.tileOverrides);
            res.nextBuildingUid = res.buildingStates.Count;
            res.nextTerrainUid = res.tileOverrides.Count;
            res.unitStates = InitUnitModels(match.settings.vo.units_initial);
            res.nextUnitUid = res.unitStates.Count;
            res.lootStates = InitLootModels(match.settings.vo.loot_groups);
            res.nextLootUid = res.lootStates.Count;
            res.playerStates = InitPlayerStateModels(match, res.unitStates);
            res.DEBUG_DEPLOY_STYLE = 1;
            // The seed is the current clock ticks cast to int, so each newly generated match gets
            // a different seed.
            res.randomSeed = (int)System.DateTime.Now.Ticks;
            return res;
        }

        System.Collections.Generic.List<PlayerStateVO> InitPlayerStateModels(MatchModel match, System.Collections.Generic.List<UnitStateVO> unitStates) {
            var playerModels = match.players;
            var objective_ids = match.settings.objectiveIds;
            var players_funds_initial = match.settings.vo.funds_initial;
            var players_funds_income = match.settings.vo.funds_income;
            var players_funds_max = match.settings.vo.funds_max;

            var res = new System.Collections.Generic.List<PlayerStateVO>();
            for (int i = 0; i < playerModels.Count; i++) {
                var playerModel = playerModels[i];
                var it = new PlayerStateVO();

                it.hqDeployedUnits = new System.Collections.Generic.List<string>();
                it.objectiveStates = new System.Collections.Generic.List<ObjectiveStateVO>();
                it.maxDeployedHQUnits = 1;

                // Income is indexed by player kind, not by seat: real players read entry 0 and all
                // others read entry 1. Initial and max funds use the player's own index, so a
                // non-real player at index 2 gets funds_initial[2] and funds_income[1].
                int fundsIncomeIndex = (0);
                if (!playerModel.IsRealPlayer) fundsIncomeIndex = 1;
                int thisPlayerIndex = (i);
                // Missing or too-short settings lists fall back to 0 funds, a one-entry income
                // list of 0, and 0 max funds.
                it.funds = (players_funds_initial != null && players_funds_initial.Count > thisPlayerIndex) ? players_funds_initial[thisPlayerIndex] : 0;
                it.fundsIncome = (players_funds_income != null && players_funds_income.Count > fundsIncomeIndex) ? players_funds_income[fundsIncomeIndex] : new System.Collections.Generic.List<int>() { 0 };
                it.fundsMax = (players_funds_max != null && players_funds_max.Count > thisPlayerIndex) ? players_funds_max[thisPlayerIndex] : 0;

                // Only the first player receives objective states, one per objective id.
                if (i == 0) foreach (var id in objective_ids) it.objectiveStates.Add(new ObjectiveStateVO() { objective_id = id });
                // HQ units are this player's pre-created units whose resolved id starts with
                // unit_senso_. The first of them becomes the selected CEO unit.
                it.hqDeployedUnits.AddRange(unitStates.Where(us => (us.owner == i && us.id.StartsWith("unit_senso_"))).Select(us => us.id).ToList());
                if (it.hqDeployedUnits.Count > 0)
                    it.selectedCeoUnitID = it.hqDeployedUnits[0];
                res.Add(it);
            }

            return res;
        }

        /// <summary>
        /// Each map building takes the first unused initial entry with the same id and owner, and
        /// that entry is removed so it can pair only once. If the two positions differ, the map
        /// tile gets a destroyed-tile override. An entry at exactly (-1, -1) drops the map
        /// building; an entry at any other position takes over the map building's uid. Unmatched
        /// map buildings are kept as they are. Leftover initial entries not at (-1, -1) are added
        /// with their own uids.
        /// </summary>
        System.Collections.Generic.List<TerrainStateVO> InitBuildingModels(System.Collections.Generic.List<TerrainLocationVO> terrainLocationVos, System.Collections.Generic.List<UnitLocationVO> initial_buildingLocationVos, System.Collections.Generic.List<TerrainStateVO> tileOverrides) {

            // Format terrainLocationVo into a UnitLocationVO so that we can do a remove by uid from initial_buildingLocationVos
            var buildingLocationVos = new System.Collections.Generic.List<UnitLocationVO>();
            for (int i = 0; i < terrainLocationVos.Count; i++) {
                // Non-building terrain is skipped, but i still counts every terrain location, and
                // that index is passed along with each building.
                if (!terrainData[terrainLocationVos[i].id].isABuilding) continue;
                buildingLocationVos.Add(new UnitLocationVO(terrainLocationVos[i], i));
            }

            var buildingStates = new System.Collections.Generic.List<TerrainStateVO>();
            var remainingBuildings = new System.Collections.Generic.List<UnitLocationVO>(initial_buildingLocationVos);

            // Iterate over the vos to list the location of all buildings, overwriting with the initial_buildingLocationVos if they match the uid index
            foreach (var buildingLocation in buildingLocationVos) {
                var initial_buildingLoc = remainingBuildings.Find((element) => { return element.id == buildingLocation.id && element.owner == buildingLocation.owner; });

                if (initial_buildingLoc != null) {
                    remainingBuildings.Remove(initial_buildingLoc);

                    // Example: a map building matched by an entry at (-1, -1) gets a
                    // destroyed-tile override built from the map entry and no building state, so
                    // the building disappears.
                    if (initial_buildingLoc.x != buildingLocation.x || initial_buildingLoc.y != buildingLocation.y) {
                        var tile_state = buildingLocation.ToStateVO();
                        tile_state.id = terrainData[buildingLocation.id].destroyed_tile_id;
                        tileOverrides.Add(tile_state);
                    }
                    // Only the exact pair (-1, -1) counts as removed; an entry at (-1, 5) still
                    // passes, because the test uses ||.
                    if (initial_buildingLoc.x != -1 || initial_buildingLoc.y != -1) {
                        initial_buildingLoc.uid = buildingLocation.uid;
                        buildingStates.Add(InitBuildingState(initial_buildingLoc));
                    }
                } else {
                    buildingStates.Add(InitBuildingState(buildingLocation));
                }
            }

            foreach (var buildingLocation in remainingBuildings)
                if (buildingLocation.x != -1 || buildingLocation.y != -1) buildingStates.Add(InitBuildingState(buildingLocation));

            return buildingStates;
        }

        System.Collections.Generic.List<LootStateVO> InitLootModels(System.Collections.Generic.List<LootGroupVO> lootGroupVos) {
            if (lootGroupVos == null) return new System.Collections.Generic.List<LootStateVO>();
            var lootStates = new System.Collections.Generic.List<LootStateVO>();
            foreach (var lootGroupVo in lootGroupVos) {
                var candidates = lootGroupVo.loot_locations;
                // Range with int arguments excludes the upper bound, so any index from 0 to Count
                // - 1 can be picked, giving one location per group.
                var chosen_idx = UnityEngine.Random.Range(0, candidates.Count);
                var lootLocation = candidates[chosen_idx];
                lootStates.Add(InitLootState(lootLocation, lootLocation.id, lootLocation.uid));
            }
            return lootStates;
        }

        LootStateVO InitLootState(LootLocationVO lootLocation, string lootId, int lootUid) {
            var loot = lootData[lootId];
            // Id and starting hp come from the loot data entry, while the position comes from the
            // chosen location.
            return new LootStateVO() { uid = lootUid, id = loot.id, x = lootLocation.x, y = lootLocation.y, hp = loot.loot_hp };
        }

        TerrainStateVO InitBuildingState(UnitLocationVO buildingLocation) {
            var stateVO = (TerrainStateVO)buildingLocation.ToStateVO();

            // A null skin becomes an empty string before it reaches the unit state.
            var skin = string.IsNullOrEmpty(buildingLocation.skin) ? string.Empty : buildingLocation.skin;
            int owner = -1;
            int level = 0;
            // Unowned buildings (owner -1) ignore the configured level and are created at level 0.
            if (buildingLocation.owner != -1) {
                owner = buildingLocation.owner;
                level = buildingLocation.level;
            }
            // Building units get uid 5000 plus the location uid, so uid 7 becomes 5007. The class
            // id is upper-cased before lookup.
            stateVO.unitBuildingState = CreateNewUnit(buildingLocation.id.ToUpper(), skin, level, 5000 + buildingLocation.uid, buildingLocation.x, buildingLocation.y, owner, buildingLocation.override_hp);
            return stateVO;
        }

        System.Collections.Generic.List<UnitStateVO> InitUnitModels(System.Collections.Generic.List<UnitLocationVO> unitLocations) {

            var unitStates = new System.Collections.Generic.List<UnitStateVO>();

            if (unitLocations != null) {
                for (int i = 0; i < unitLocations.Count; i++) {
                    var unitLocation = unitLocations[i];
                    var stateVO = CreateNewUnit(unitLocation.id, unitLocation.skin, unitLocation.level, unitLocation.uid, unitLocation.x, unitLocation.y, unitLocation.owner, unitLocation.override_hp);
                    // Every unit made here is flagged preCreateUnit; the building path through
                    // InitBuildingState does not set this flag.
                    stateVO.preCreateUnit = true;
                    unitStates.Add(stateVO);
                }
            }
            return unitStates;
        }

        UnitStateVO CreateNewUnit(string unitClass, string skin, int level, int uid, int x, int y, int owner, int override_hp) {
            var stateVO = new UnitStateVO();
            stateVO.uid = uid;
            stateVO.id = unitClass;
            stateVO.skin = skin;

            stateVO.x = x;
            stateVO.y = y;
            stateVO.owner = owner;

            // A negative level on an owned unit means the data id comes from the owner's
            // per-player class mapping instead of a level lookup. Unowned units and units with
            // non-negative levels use GetUnitVOForClassAndLevel.
            if (owner >= 0 && level < 0) {
                string ownerId = initParams.match.players[owner].id;
                System.Collections.Generic.Dictionary<string, string> ownerUnitSettings = initParams.match.settings.playerMatchSettings[ownerId].unitClassIdToUnitDataRefs;
                // TryGetValue writes straight into stateVO.id. On a miss, the error is logged and
                // null is returned to the caller.
                if (!ownerUnitSettings.TryGetValue(stateVO.id, out stateVO.id)) { // update state vo's id to have the level corrected
                    BattleCoreLogger.Error("Can't find unitData for unitClass: " + unitClass);
                    return null;
                }
            } else
            {
                stateVO.id = unitData.GetUnitVOForClassAndLevel(unitClass, level).id;
            }

            // The created model supplies the resolved unit's hpMax and defenseCombatFactor for the
            // state.
            var data = unitModelFactory.CreateUnitModel(stateVO.id, stateVO.uid);
            // -9999 selects full hp: with hpMax 10, an override of -9999 gives 10 and an override
            // of 4 gives 4.
            stateVO.hp = override_hp == -9999 ? data.hpMax : override_hp;
            stateVO.defenseCombatFactor = data.defenseCombatFactor;
            stateVO.veterancy = 0; // All units start at 0
            stateVO.isSpecialMode = false;
            stateVO.loadedUnits = new System.Collections.Generic.List<UnitStateVO>();

            return stateVO;
        }
    }
}
