/*
 * Builds the applicable action list in two steps: every action node of the asset registers the
 * sensors it needs with the blackboard's sensor data collector, then the sensor blackboard
 * retrieved for those requests is handed to each node in the callback, after which all nodes
 * complete the request.
 */
using RalveZa.Spark.Data;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Gives the asset's action nodes once the sensors they ask for have been read, with the sensor
    /// blackboard set on each.
    /// </summary>
    [SparkModule]
    public class ApplicableActionsBlackboardExpert : SparkBlackboardExpert<ISparkActionCollection>
    {
        protected override void PerformRequest(SparkBlackboardRequest<ISparkActionCollection> request)
        {
            SparkAsset sparkAsset = blackboard.GetData(SparkBlackboardKeys.SparkAsset);
            ISparkBlackboardDataCollectionRetriever sensorDataCollector = blackboard.GetData(SparkBlackboardKeys.SensorDataCollector);

            sensorDataCollector.Reset();
            foreach (SparkActionNode actionNode in sparkAsset.actionNodes)
            {
                actionNode.AddSensorRequests(sensorDataCollector);
            }

            blackboard.RetrieveData(SparkBlackboardKeys.SensorBlackboard, sensorBlackboard =>
            {
                foreach (SparkActionNode actionNode in sparkAsset.actionNodes)
                {
                    actionNode.SetSensorData(sensorBlackboard);
                }
                // Stored with Action scope, which is cleared before each think, so the sensors are
                // read again for the next action.
                Complete(new SparkActionCollection(sparkAsset.actionNodes), SparkBlackboardStorageScope.Action);
            }, sensorDataCollector);
        }
    }
}
