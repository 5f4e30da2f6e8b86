/*
 * A serializable snapshot of a running match: player, unit, building, loot and tile-override
 * states, turn and uid counters, random seed and outcome. GetSerializedState writes compact JSON
 * from a copy whose unit and building lists are sorted by uid. DeserializeState parses such JSON
 * and returns it sorted the same way, or null on failure. Both directions use the same
 * OrderedContractResolver settings.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

#endregion

namespace RalveZa
{
    public class MatchStateVO
    {
        public const string LATEST_VERSION_KEY = "match_state_version";
        public const int LATEST_VERSION_VALUE = 1;
        
        public MatchStateVO()
        {
            this.playerStates = new List<PlayerStateVO>();
            this.unitStates = new List<UnitStateVO>();
            this.buildingStates = new List<TerrainStateVO>();
            this.lootStates = new List<LootStateVO>();
            this.tileOverrides = new List<TerrainStateVO>();

            customData = new Dictionary<string, object>();
        }

        /// <summary>
        /// Shallow copy: each list and customData is a new container, but the element objects are
        /// shared with the source, so changing a UnitStateVO through the copy changes it in the
        /// original.
        /// </summary>
        private MatchStateVO(MatchStateVO matchStateVo)
        {
            this.playerStates = new List<PlayerStateVO>(matchStateVo.playerStates);
            this.unitStates = new List<UnitStateVO>(matchStateVo.unitStates);
            this.buildingStates = new List<TerrainStateVO>(matchStateVo.buildingStates);
            this.lootStates = new List<LootStateVO>(matchStateVo.lootStates);
            this.tileOverrides = new List<TerrainStateVO>(matchStateVo.tileOverrides);
            
            this.customData = new Dictionary<string, object>(matchStateVo.customData);
            
            this.currentTurn = matchStateVo.currentTurn;
            this.nextTerrainUid = matchStateVo.nextTerrainUid;
            this.nextBuildingUid = matchStateVo.nextBuildingUid;
            this.nextUnitUid = matchStateVo.nextUnitUid;
            this.nextLootUid = matchStateVo.nextLootUid;
            this.randomSeed = matchStateVo.randomSeed;
            this.currentPlayerIndex = matchStateVo.currentPlayerIndex;
            this.message = matchStateVo.message;
            this.isSurrender = matchStateVo.isSurrender;
            this.winnerId = matchStateVo.winnerId;
            this.DEBUG_DEPLOY_STYLE = matchStateVo.DEBUG_DEPLOY_STYLE;
        }

        /// <summary>
        /// Sorting units and buildings by uid makes the output independent of insertion order; for
        /// example, uids 7, 2, 5 are written as 2, 5, 7. Player, loot and tile lists keep their
        /// order. The sort works on the copy, so this object's own lists are left as they were.
        /// </summary>
        private MatchStateVO GetSerializeReadyState()
        {
            var serializeReadyState = new MatchStateVO(this);
            serializeReadyState.unitStates = unitStates.OrderBy(u => u.uid).ToList();
            serializeReadyState.buildingStates = buildingStates.OrderBy(b => b.uid).ToList();
            return serializeReadyState;
        }
        
        public string GetSerializedState()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new OrderedContractResolver() as IContractResolver
            };

            MatchStateVO stateToCompress = GetSerializeReadyState();
            var outState = JsonConvert.SerializeObject(stateToCompress,
                                                       Formatting.None,
                                                       settings);
            
            // Parsing the result again only logs through BattleCoreLogger if the text can't be
            // read back; its return value is discarded, and outState is returned either way.
            DeserializeState(outState);
            
            return outState;
        }

        /// <summary>
        /// Returns null rather than throwing for an empty string or any parse error, after logging,
        /// so callers must check for null. JSON of null also ends up as null, because the follow-up
        /// sort call then throws inside the try.
        /// </summary>
        public static MatchStateVO DeserializeState(string matchState)
        {
            if (string.IsNullOrEmpty(matchState))
            {
                BattleCoreLogger.Error("Match state is null or empty! Cannot deserialize!");
                return null;
            }

            try
            {
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new OrderedContractResolver() as IContractResolver
                };

                return JsonConvert.DeserializeObject<MatchStateVO>(matchState, settings).GetSerializeReadyState();
            }
            catch (Exception ex)
            {
                BattleCoreLogger.Error(matchState);
                BattleCoreLogger.Error(ex);
                return null;
            }
        }

        // Player Data
        public List<PlayerStateVO> playerStates;

        // Unit Data
        public List<UnitStateVO> unitStates;
        public List<TerrainStateVO> buildingStates;
        public List<LootStateVO> lootStates;
        public List<TerrainStateVO> tileOverrides;

        public int currentTurn;
        public int nextTerrainUid;
        public int nextBuildingUid;
        public int nextUnitUid;
        public int nextLootUid;
        public int randomSeed;
        public int currentPlayerIndex;

        public string message;
        public bool isSurrender;
        public string winnerId;

        public Dictionary<string, object> customData;

        // Debug Data
        public int DEBUG_DEPLOY_STYLE;
        public const int DEBUG_DEPLOY_STYLE_RANGE = 0;
        public const int DEBUG_DEPLOY_STYLE_START_ACTIVE = 1;
    }
}
