using RalveZa.Spark.Impl;

namespace RalveZa.Spark.Data
{
    /// <summary>
    /// What a strategy builds its data from.
    /// </summary>
    public class SparkStrategyParams
    {
        public SparkAsset sparkAsset;
        public PlayerStateModel controllingPlayer;
        public MatchModel currentMatch;
        public EnemyUnitsSensorData enemyUnits;
    }
}
