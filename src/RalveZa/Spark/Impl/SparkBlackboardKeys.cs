/*
 * Typed keys for the agent's main blackboard; each key's type parameter fixes what StoreData,
 * GetData and RetrieveData handle for it. SparkAgent writes AgentContainer once in Init, and
 * writes ThinkOptions, ControllingPlayer, CurrentMatch and SparkAsset at Match scope every turn.
 * The sensor expert writes SensorDataCollector, and Think requests CommandsToExecute. The same
 * strings reappear in SparkSensorDataKeys, but those keys address a separate blackboard.
 */
using UnityEngine;
using RalveZa.Spark.Data;

namespace RalveZa.Spark.Impl
{
	public static class SparkBlackboardKeys
    {
        public static readonly SparkBlackboardKey<GameObject> AgentContainer = new SparkBlackboardKey<GameObject>( "AgentContainer" );
        public static readonly SparkBlackboardKey<SparkAsset> SparkAsset = new SparkBlackboardKey<SparkAsset>( "SparkAsset" );
        public static readonly SparkBlackboardKey<MatchModel> CurrentMatch = new SparkBlackboardKey<MatchModel>( "CurrentMatch" );
        public static readonly SparkBlackboardKey<PlayerStateModel> ControllingPlayer = new SparkBlackboardKey<PlayerStateModel>( "ControllingPlayer" );
        public static readonly SparkBlackboardKey<SparkAgentThinkOptions> ThinkOptions = new SparkBlackboardKey<SparkAgentThinkOptions>("ThinkOptions");
        /// <summary>
        /// Requested by the strategy and weighted-action experts to reach the sensor blackboard.
        /// </summary>
        public static readonly SparkBlackboardKey<ISparkBlackboard> SensorBlackboard = new SparkBlackboardKey<ISparkBlackboard>( "SensorBlackboard" );
        public static readonly SparkBlackboardKey<ISparkBlackboardDataCollectionRetriever> SensorDataCollector = new SparkBlackboardKey<ISparkBlackboardDataCollectionRetriever>( "SensorDataCollector" );
        public static readonly SparkBlackboardKey<IWeightedActionCollection> WeightedActions = new SparkBlackboardKey<IWeightedActionCollection>( "WeightedActions" );
        public static readonly SparkBlackboardKey<IWeightedAction> ActionToExecute = new SparkBlackboardKey<IWeightedAction>( "ActionToExecute" );
        public static readonly SparkBlackboardKey<ISparkActionCollection> ApplicableActions = new SparkBlackboardKey<ISparkActionCollection>( "ApplicableActions" );
        public static readonly SparkBlackboardKey<StrategyData> Strategy = new SparkBlackboardKey<StrategyData>( "Strategy" );
        public static readonly SparkBlackboardKey<FinalCommands> CommandsToExecute = new SparkBlackboardKey<FinalCommands>( "CommandsToExecute" );
    }
}
