/*
 * Builds a second blackboard for sensors and serves it as this expert's result. Initialization
 * attaches every SparkSensor-attributed type to the agent container, wires each one to the sensor
 * blackboard, and publishes a retriever over it under SensorDataCollector. Each request copies
 * match, controlling player and think options from the main blackboard into the sensor blackboard.
 * It then optionally runs a caller-supplied retriever over the sensors and completes with the
 * sensor blackboard itself. Clear and Update are forwarded so both blackboards drop scoped data
 * together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marker attribute; types carrying it are found by reflection in InitSparkBlackboardExpert and
    /// attached as sensor components.
    /// </summary>
    public class SparkSensorAttribute : Attribute
    {
    }
}

namespace RalveZa.Spark.Impl
{
    [SparkModule]
    public class SparkSensorBlackboardExpert : SparkBlackboardExpert<ISparkBlackboard>
    {
        private ISparkBlackboard sensorBlackboard;

        public override void InitSparkBlackboardExpert( ISparkBlackboard bboard )
        {
            base.InitSparkBlackboardExpert( bboard );

            sensorBlackboard = new SparkBlackboard();
            GameObject agentContainer = bboard.GetData<GameObject>( SparkBlackboardKeys.AgentContainer );

            List<Type> sensorTypes = AttributeUtil.GetTypesByAttribute<SparkSensorAttribute>();
            foreach( Type type in sensorTypes )
            {
                ISparkBlackboardExpert expert = (ISparkBlackboardExpert)agentContainer.AddComponent( type );
                // Sensors are initialized against the sensor blackboard only; this loop does not
                // pass them to the injector.
                expert.InitSparkBlackboardExpert( sensorBlackboard );
            }

            ISparkBlackboardDataCollectionRetriever dataCollector = sensorBlackboard.CreateDataCollectionRetriever();
            blackboard.StoreData( SparkBlackboardKeys.SensorDataCollector, dataCollector, SparkBlackboardStorageScope.Match );
        }

        public override void Clear( SparkBlackboardStorageScope scope )
        {
            base.Clear( scope );

            sensorBlackboard.Clear( scope );
        }

        protected override void PerformRequest( SparkBlackboardRequest<ISparkBlackboard> request )
        {
            // Kept in the base field so OnAllDataRetrieved can read the request parameters after
            // the asynchronous retrieval.
            req = request;

            ISparkBlackboardDataCollectionRetriever dataCollector = blackboard.CreateDataCollectionRetriever();
            dataCollector.AddKey<MatchModel>( SparkBlackboardKeys.CurrentMatch );
            dataCollector.AddKey<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer );
            dataCollector.AddKey<SparkAgentThinkOptions>( SparkBlackboardKeys.ThinkOptions );

            dataCollector.BeginRetrieving( OnAllDataRetrieved );
        }

        private void OnAllDataRetrieved( ISparkBlackboardDataCollectionRetriever blackboardData )
        {
            sensorBlackboard.StoreData( SparkSensorDataKeys.CurrentMatch, blackboardData.GetData<MatchModel>( SparkBlackboardKeys.CurrentMatch ), SparkBlackboardStorageScope.Match );
            sensorBlackboard.StoreData( SparkSensorDataKeys.ControllingPlayer, blackboardData.GetData<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer ), SparkBlackboardStorageScope.Match );
            sensorBlackboard.StoreData( SparkSensorDataKeys.ThinkOptions, blackboardData.GetData<SparkAgentThinkOptions>( SparkBlackboardKeys.ThinkOptions ), SparkBlackboardStorageScope.Match );
            // Created only when missing and at Turn scope, so it survives repeated requests within
            // a turn and is rebuilt after a turn clear.
            if( !sensorBlackboard.ContainsKey<ActionsSensorData>( SparkSensorDataKeys.ActionsData ) )
            {
                sensorBlackboard.StoreData( SparkSensorDataKeys.ActionsData, new ActionsSensorData(), SparkBlackboardStorageScope.Turn );
            }

            if( req.parameters != null )
            {
                // Non-null parameters must be an ISparkBlackboardDataCollectionRetriever, or the
                // cast throws.
                ISparkBlackboardDataCollectionRetriever sensorDataRetrievers = (ISparkBlackboardDataCollectionRetriever)req.parameters;
                sensorDataRetrievers.BeginRetrieving( OnAllSensorDataRetrieved );
            }
            else
            {
                CompleteRequest();
            }
        }

        public override void Update()
        {
            base.Update();

            // Skips the sensor blackboard until InitSparkBlackboardExpert has created it.
            if( sensorBlackboard != null )
            {
                sensorBlackboard.Update();
            }
        }

        private void OnAllSensorDataRetrieved( ISparkBlackboardDataCollectionRetriever blackboardData )
        {
            CompleteRequest();
        }

        private void CompleteRequest()
        {
            Complete( sensorBlackboard, SparkBlackboardStorageScope.None );
        }
    }
}
