/*
 * Per-player match counters for damage, units built, funds and buildings, kept in
 * PlayerStateVO.stats.
 */
namespace RalveZa {
    public class MatchPlayerStatsVO
    {
        public int totalDamage;
        public int highestDamageDealt;
        public int unitsConstructed;
        public int fundsSpent;
        public int fundsLooted;
        public int buildingsOwned; 
        public int buildingsCaptured;
    }
}
