/*
 * Typed keys for the sensor blackboard. The sensor expert copies CurrentMatch, ControllingPlayer
 * and ThinkOptions into it on each request and creates ActionsData per turn. The weighted-action
 * expert writes SelectedStrategy and InfluenceMap at Action scope, and the strategy expert reads
 * EnemyUnits.
 */
using RalveZa.Spark.Data;

namespace RalveZa.Spark.Impl
{
	public static class SparkSensorDataKeys
    {
        public static readonly SparkBlackboardKey<MatchModel> CurrentMatch = new SparkBlackboardKey<MatchModel>( "CurrentMatch" );
        public static readonly SparkBlackboardKey<PlayerStateModel> ControllingPlayer = new SparkBlackboardKey<PlayerStateModel>( "ControllingPlayer" );
        public static readonly SparkBlackboardKey<EnemyUnitsSensorData> EnemyUnits = new SparkBlackboardKey<EnemyUnitsSensorData>( "EnemyUnits" );
        /// <summary>
        /// Holds ScoredMapData, one map per generator name.
        /// </summary>
        public static readonly SparkBlackboardKey<ScoredMapData> InfluenceMap = new SparkBlackboardKey<ScoredMapData>( "InfluenceMap" );
        public static readonly SparkBlackboardKey<SparkStrategy> SelectedStrategy = new SparkBlackboardKey<SparkStrategy>( "SelectedStrategy" );
        public static readonly SparkBlackboardKey<ActionsSensorData> ActionsData = new SparkBlackboardKey<ActionsSensorData>( "ActionsData" );
        public static readonly SparkBlackboardKey<SparkAgentThinkOptions> ThinkOptions = new SparkBlackboardKey<SparkAgentThinkOptions>("ThinkOptions");
    }
}
