namespace RalveZa
{
    /// <summary>
    /// The highest value of each stat over all units, which stat bars are scaled to.
    /// </summary>
    public class UnitMaxStatsGlobal
    {
        public int health;
        public int strength;
        public int movePoints;
        public int pointValue;
        public int deployCost;
        public int lootValue;
    }
}
