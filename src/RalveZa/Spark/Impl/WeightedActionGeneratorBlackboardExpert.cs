/*
 * Produces the weighted-action collection in coroutines sliced across frames. A request first
 * recomputes activeRange for every unit of every player. It then fetches Strategy and
 * SensorBlackboard, publishes the strategy and its scored maps to the sensor blackboard, and
 * requests ApplicableActions. Each action node then fills the shared collection, every action's
 * weight is calculated, and the collection completes at Action scope. Every stage ends silently,
 * without completing, once sparkAgentService.initialized is false. Clear returns every action and
 * its params to the injected pools.
 */
using System.Collections;
using RalveZa.Spark.Data;
using RalveZa.Spark.Utils;
using strange.extensions.pool.api;

namespace RalveZa.Spark.Impl
{
    [SparkModule]
    public class WeightedActionGeneratorBlackboardExpert : SparkBlackboardExpert<IWeightedActionCollection>
    {
        [Inject]
        public IPool<WeightedActionNode> actionPool { get; set; }

        [Inject]
        public IPool<SparkActionParams> actionParamPool { get; set; }

        [Inject]
        public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }

        [Inject]
        public ISparkAgentService sparkAgentService { get; set; }

        [Inject]
        public IClientMatchDebuggerService clientMatchDebuggerService { get; set; }

        private IWeightedActionCollection weightedActionCollection;
        /// <summary>
        /// One slicer is shared by both coroutines, and each starts or restarts it before its loop.
        /// </summary>
        private TimeSlicer timeSlicer = new TimeSlicer();

        public override void InitSparkBlackboardExpert( ISparkBlackboard bboard )
        {
            base.InitSparkBlackboardExpert( bboard );

            // Created once and reused; CalculateWeightsCoroutine clears it before each fill.
            weightedActionCollection = new WeightedActionCollection();
        }

        protected override void PerformRequest( SparkBlackboardRequest<IWeightedActionCollection> request )
        {
            // The work runs in a coroutine, so PerformRequest returns before the result is ready.
            StartCoroutine( UpdateUnitRanges() );
        }

        private IEnumerator UpdateUnitRanges()
        {
            MatchModel match = blackboard.GetData<MatchModel>( SparkBlackboardKeys.CurrentMatch );

            timeSlicer.Start();
            foreach( PlayerStateModel player in match.state.playerStates )
            {
                if( !sparkAgentService.initialized )
                {
                    yield break;
                }

                foreach( UnitModel unit in player.units )
                {
                    if( !sparkAgentService.initialized )
                    {
                        yield break;
                    }

                    // Dead units and units with no tile get a range of three empty tile
                    // collections instead of a computed one.
                    if( unit.isAlive && unit.currentTile != null )
                    {
                        unit.activeRange = unitRangeGenerator.GetRangePaths( unit, unit.currentTile );

                        // The budget passed is deltaTime*1000*sparkTimeSlice milliseconds; at 60
                        // frames per second (deltaTime about 0.0167) and a slice of 0.5 it is
                        // about 8.3 ms. Only live, placed units check the timer.
                        if( timeSlicer.CheckTimer( UnityEngine.Time.deltaTime * 1000 * GameProperties.sparkTimeSlice ) )
                        {
                            yield return null;
                            timeSlicer.Restart();
                        }
                    }
                    else
                    {
                        unit.activeRange = new UnitRange( new TileModelCollection(), new TileModelCollection(), new TileModelCollection() );
                    }
                }
            }

            if( !sparkAgentService.initialized )
            {
                yield break;
            }

            // Data collection starts only after every unit's range is refreshed.
            CollectData();
        }

        private void CollectData()
        {
            ISparkBlackboardDataCollectionRetriever dataCollector = blackboard.CreateDataCollectionRetriever();
            dataCollector.AddKey<StrategyData>( SparkBlackboardKeys.Strategy );
            dataCollector.AddKey<ISparkBlackboard>( SparkBlackboardKeys.SensorBlackboard );
            dataCollector.BeginRetrieving( OnApplicableActionsRetrieved );
        }

        private void OnApplicableActionsRetrieved( ISparkBlackboardDataCollectionRetriever dataCollector )
        {
            StrategyData strategyData = dataCollector.GetData<StrategyData>( SparkBlackboardKeys.Strategy );
            ISparkBlackboard sensorBlackboard = dataCollector.GetData<ISparkBlackboard>( SparkBlackboardKeys.SensorBlackboard );
            // Published at Action scope so action nodes reading the sensor blackboard see this
            // request's strategy and scored maps.
            sensorBlackboard.StoreData( SparkSensorDataKeys.SelectedStrategy, strategyData.strategy, SparkBlackboardStorageScope.Action );
            sensorBlackboard.StoreData( SparkSensorDataKeys.InfluenceMap, strategyData.scoredMap, SparkBlackboardStorageScope.Action );

            blackboard.RetrieveData<ISparkActionCollection>( SparkBlackboardKeys.ApplicableActions, OnActionsRetrieved );
        }

        private void OnActionsRetrieved( ISparkActionCollection sparkActionCollection )
        {
            StartCoroutine( CalculateWeightsCoroutine( sparkActionCollection ) );
        }

        private IEnumerator CalculateWeightsCoroutine( ISparkActionCollection sparkActionCollection )
        {
            timeSlicer.Restart();
            // Emptying here does not return the previous actions to the pools; that happens in
            // Clear.
            weightedActionCollection.Clear();
            foreach( SparkActionNode actionNode in sparkActionCollection )
            {
                if( !sparkAgentService.initialized )
                {
                    yield break;
                }

                // A node is called repeatedly until it returns true, with the timer checked
                // between calls.
                while( !actionNode.GenerateWeightedActions( weightedActionCollection, blackboard ) )
                {
                    if( !sparkAgentService.initialized )
                    {
                        yield break;
                    }

                    if( timeSlicer.CheckTimer( UnityEngine.Time.deltaTime * 1000 * GameProperties.sparkTimeSlice ) )
                    {
                        yield return null;
                        timeSlicer.Restart();
                    }
                }

                // A second check after each finished node lets short nodes share one frame until
                // the budget runs out.
                if( timeSlicer.CheckTimer( UnityEngine.Time.deltaTime * 1000 * GameProperties.sparkTimeSlice ) )
                {
                    yield return null;
                    timeSlicer.Restart();
                }
            }

            // Weights are calculated in one pass without yielding. An exception logs, sends a
            // debug report and ends the coroutine without calling Complete.
            try
            {
                foreach( IWeightedAction weightedAction in weightedActionCollection )
                {
                    weightedAction.CalculateWeight();
                }
            }
            catch (System.Exception e)
            {
                var message = "AI did something bad again!!!: " + e.Message + "\n" + e.StackTrace;
                Logger.Error( message );
                clientMatchDebuggerService.SendDebugReport( DebugReportReason.CrachedOnAICalculateWeight, message, true );
                yield break;
            }

            SparkHacks.filterUnitUid = SparkHacks.NO_FILTER; // just being safe
            SparkLogger.Log( "Clearing last created unit.", ( int )LogLevel.Info );

            if( !sparkAgentService.initialized )
            {
                yield break;
            }

            Complete( weightedActionCollection, SparkBlackboardStorageScope.Action );
        }

        public override void Clear( SparkBlackboardStorageScope scope )
        {
            base.Clear( scope );

            // base.Clear runs first, and every entry must be a WeightedActionNode for the cast to
            // succeed.
            foreach( IWeightedAction weightedAction in weightedActionCollection )
            {
                actionParamPool.ReturnInstance( weightedAction.associatedActionParams );
                actionPool.ReturnInstance( ( WeightedActionNode )weightedAction );
            }
        }
    }
}
