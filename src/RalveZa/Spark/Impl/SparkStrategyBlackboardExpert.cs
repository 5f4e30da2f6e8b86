/*
 * Produces StrategyData for the main blackboard in three asynchronous steps. First it fetches the
 * sensor blackboard, match, asset and controlling player, then it fetches EnemyUnits from the
 * sensor blackboard. Finally it lets the chosen strategy generate its data and builds one scored
 * map per generator in the asset. Both retrievers are kept in fields because the final callback
 * reads values from each. The result is stored at Action scope.
 */
using System;
using RalveZa.Spark.Data;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Pairs the chosen strategy with the scored maps built from it; both are set only in the
    /// constructor.
    /// </summary>
    public class StrategyData
    {
        public StrategyData( SparkStrategy strategy, ScoredMapData scoredMap )
        {
            this.strategy = strategy;
            this.scoredMap = scoredMap;
        }

        public SparkStrategy strategy { get; private set; }
        public ScoredMapData scoredMap { get; private set; }
    }

    [SparkModule]
    public class SparkStrategyBlackboardExpert : SparkBlackboardExpert<StrategyData>
    {
        private ISparkBlackboardDataCollectionRetriever dataRetriever;
        private ISparkBlackboardDataCollectionRetriever sensorDataRetriever;

        protected override void PerformRequest( SparkBlackboardRequest<StrategyData> request )
        {
            dataRetriever = blackboard.CreateDataCollectionRetriever();
            dataRetriever.AddKey<ISparkBlackboard>( SparkBlackboardKeys.SensorBlackboard );
            dataRetriever.AddKey<MatchModel>( SparkBlackboardKeys.CurrentMatch );
            dataRetriever.AddKey<SparkAsset>( SparkBlackboardKeys.SparkAsset );
            dataRetriever.AddKey<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer );
            dataRetriever.BeginRetrieving( OnAllDataRetrieved );
        }

        private void OnAllDataRetrieved( ISparkBlackboardDataCollectionRetriever sparkBlackboardDataCollectionRetriever )
        {
            ISparkBlackboard sensorBlackboard = sparkBlackboardDataCollectionRetriever.GetData<ISparkBlackboard>( SparkBlackboardKeys.SensorBlackboard );
            // The second retriever can only be built once the sensor blackboard itself has been
            // retrieved.
            sensorDataRetriever = sensorBlackboard.CreateDataCollectionRetriever();
            sensorDataRetriever.AddKey<EnemyUnitsSensorData>( SparkSensorDataKeys.EnemyUnits );
            sensorDataRetriever.BeginRetrieving( OnSensorDataRetrieved );
        }

        private void OnSensorDataRetrieved( ISparkBlackboardDataCollectionRetriever sparkBlackboardDataCollectionRetriever )
        {
            // The strategy is generated first because every scored map is built from its
            // scoredStrategyMap.
            SparkStrategy strategy = GetSparkStrategy( dataRetriever, sensorDataRetriever );
            ScoredMapData scoredMap = CreateScoredMapData( strategy );

            StrategyData strategyData = new StrategyData( strategy, scoredMap );
            Complete( strategyData, SparkBlackboardStorageScope.Action );
        }

        private ScoredMapData CreateScoredMapData( SparkStrategy strategy )
        {
            SparkAsset sparkAsset = dataRetriever.GetData<SparkAsset>( SparkBlackboardKeys.SparkAsset );
            MatchModel currentMatch = dataRetriever.GetData<MatchModel>( SparkBlackboardKeys.CurrentMatch );
            PlayerStateModel controllingPlayer = dataRetriever.GetData<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer );
            PlayerStateModel opponentPlayer = currentMatch.state.playerStates.GetOpponent( controllingPlayer );

            ScoredMapData results = new ScoredMapData();
            // A null generator list yields an empty ScoredMapData, so later lookups get empty maps
            // with a warning.
            if( sparkAsset.scoredMaps == null )
            {
                return results;
            }

            foreach( ScoredMapGenerator generator in sparkAsset.scoredMaps )
            {
                ScoredMap generatedMap = generator.GenerateScoredMap( currentMatch.map, controllingPlayer, opponentPlayer, strategy.scoredStrategyMap );
                // Generators sharing a name overwrite each other, and the last one in the list
                // wins.
                results.AddScoredMap( generator.name, generatedMap );
            }

            return results;
        }

        private SparkStrategy GetSparkStrategy( ISparkBlackboardDataCollectionRetriever expertBB, ISparkBlackboardDataCollectionRetriever sensorBB )
        {
            // Reads the asset through the dataRetriever field; at the only call site expertBB is
            // that same retriever, so both give the same asset.
            SparkStrategy strategy = PickStrategy( dataRetriever.GetData<SparkAsset>( SparkBlackboardKeys.SparkAsset ) );

            SparkStrategyParams generationParams = new SparkStrategyParams
            {
                sparkAsset = expertBB.GetData<SparkAsset>( SparkBlackboardKeys.SparkAsset ),
                controllingPlayer = expertBB.GetData<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer ),
                currentMatch = expertBB.GetData<MatchModel>( SparkBlackboardKeys.CurrentMatch ),
                enemyUnits = sensorBB.GetData<EnemyUnitsSensorData>( SparkSensorDataKeys.EnemyUnits )
            };

            // The strategy object is the asset's own list entry, so each request regenerates data
            // on that shared instance.
            strategy.GenerateStrategyData( generationParams );

            return strategy;
        }

        private SparkStrategy PickStrategy( SparkAsset asset )
        {
            // Always the first entry, so the asset needs at least one strategy.
            return asset.strategies[0];
        }
    }
}
