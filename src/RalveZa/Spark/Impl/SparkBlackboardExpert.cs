using UnityEngine;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// An expert that produces the blackboard's data of type T: it registers for T and works out
    /// each request in PerformRequest, ending it with Complete.
    /// </summary>
    public abstract class SparkBlackboardExpert<T> : MonoBehaviour, ISparkBlackboardExpert
    {
        protected ISparkBlackboard blackboard;

        /// <summary>
        /// The request being worked on.
        /// </summary>
        protected SparkBlackboardRequest<T> req;

        public virtual void InitSparkBlackboardExpert(ISparkBlackboard bboard)
        {
            blackboard = bboard;
            blackboard.RegisterExpert(typeof(T), this);
        }

        public virtual void Update()
        {
        }

        public bool ExecuteSparkBlackboardRequest(ISparkBlackboardRequest request)
        {
            SparkBlackboardRequest<T> typedRequest = request as SparkBlackboardRequest<T>;
            if (typedRequest == null)
            {
                return false;
            }

            req = typedRequest;
            PerformRequest(typedRequest);
            return true;
        }

        public virtual void Clear(SparkBlackboardStorageScope scope)
        {
        }

        protected abstract void PerformRequest(SparkBlackboardRequest<T> request);

        protected void Complete(T data, SparkBlackboardStorageScope scope)
        {
            req.Complete(data, scope);
        }
    }
}
