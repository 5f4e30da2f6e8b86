/*
 * Blackboard expert contract: init with the blackboard, update, clear by scope, and execute
 * requests returning a bool.
 */
namespace RalveZa.Spark
{
    public interface ISparkBlackboardExpert
    {
        void InitSparkBlackboardExpert(ISparkBlackboard blackboard);

        void Update();

        bool ExecuteSparkBlackboardRequest(ISparkBlackboardRequest request);

        void Clear(SparkBlackboardStorageScope scope);
    }

}
