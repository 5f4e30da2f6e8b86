/*
 * Serialized form of a player's match state, read by the PlayerStateModel constructor and produced
 * by its ToVO.
 */
#region

using System.Collections.Generic;

#endregion

namespace RalveZa
{
    public class PlayerStateVO
    {
        public int funds;

        public int maxDeployedHQUnits;
        public List<string> hqDeployedUnits;

        public MatchPlayerStatsVO stats;
        public List<int> fundsIncome;
        public int fundsMax;
        public int objectivesBonusPoints;

        public List<int> paintedTileIds;
        public string selectedCeoUnitID;
        public List<ObjectiveStateVO> objectiveStates;

        public string custom_state_data;
        public int accumulatedResponseReward;
        public SparkMatchDataVO sparkData;
        public int objectivesPointsUsed;
        
        public List<string> usedSuperPowers;
        public List<string> usedUnits;
        
        /// <summary>
        /// Creates every list except fundsIncome, plus an empty stats object. fundsIncome stays
        /// null, and PlayerStateModel's constructor copies it with new List&lt;int&gt;, which
        /// throws on null, so it must be filled first.
        /// </summary>
        public PlayerStateVO()
        {
            hqDeployedUnits = new List<string>();
            stats = new MatchPlayerStatsVO();
            paintedTileIds = new List<int>();
            objectiveStates = new List<ObjectiveStateVO>();
            usedSuperPowers = new List<string>();
            usedUnits = new List<string>();
        }
    }
}
