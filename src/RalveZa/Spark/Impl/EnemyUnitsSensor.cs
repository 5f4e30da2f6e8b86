/*
 * Reads the opponent's living units from the match and controlling player held under the sensor
 * data keys, for the action nodes that asked for them.
 */
namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Sensor of the enemy's living units, read again for each action.
    /// </summary>
    [SparkSensor]
    public class EnemyUnitsSensor : SparkBlackboardExpert<EnemyUnitsSensorData>
    {
        protected override void PerformRequest(SparkBlackboardRequest<EnemyUnitsSensorData> request)
        {
            MatchModel match = blackboard.GetData(SparkSensorDataKeys.CurrentMatch);
            PlayerStateModel controllingPlayer = blackboard.GetData(SparkSensorDataKeys.ControllingPlayer);
            PlayerStateModel opponent = match.state.playerStates.GetOpponent(controllingPlayer);

            // Action scope: the clear before each think drops it, so the list is fresh for every
            // action.
            Complete(new EnemyUnitsSensorData(opponent.GetAliveUnits()), SparkBlackboardStorageScope.Action);
        }
    }
}
