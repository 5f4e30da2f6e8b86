/*
 * Blackboard key contract exposing only a string id.
 */
namespace RalveZa.Spark
{
    public interface ISparkBlackboardKey
    {
        string id { get; }
    }
}
