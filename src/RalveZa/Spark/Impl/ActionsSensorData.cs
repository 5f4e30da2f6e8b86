namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The sensor blackboard's record of the current turn; it lives for one turn.
    /// </summary>
    public class ActionsSensorData
    {
    }
}
