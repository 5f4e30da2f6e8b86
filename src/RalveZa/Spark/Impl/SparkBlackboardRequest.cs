/*
 * A blackboard read waiting on an expert, with every reader of the key added as a callback.
 * Complete first removes the request from the blackboard's pending reads. It then stores the data
 * unless the scope is None, and finally calls each reader.
 */
using System;
using System.Collections.Generic;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// A read an expert is working on; completing it stores the data under the scope given (None:
    /// not stored) and calls every reader back.
    /// </summary>
    public class SparkBlackboardRequest<T> : ISparkBlackboardRequest<T>
    {
        private readonly SparkBlackboardKey<T> typedKey;
        private readonly SparkBlackboard blackboard;
        private readonly List<Action<T>> callbacks = new List<Action<T>>();

        public SparkBlackboardRequest(int uid, SparkBlackboardKey<T> key, object parameters, SparkBlackboard blackboard)
        {
            this.uid = uid;
            typedKey = key;
            this.parameters = parameters;
            this.blackboard = blackboard;
        }

        public int uid { get; private set; }

        public ISparkBlackboardKey key
        {
            get { return typedKey; }
        }

        public object parameters { get; private set; }

        public Type GetDataType()
        {
            return typeof(T);
        }

        /// <summary>
        /// StoreData calls this when the key is stored while the request waits. The default None
        /// scope avoids storing the same value twice.
        /// </summary>
        public void RetrieveDataFromStorage(BlackboardStorage storage)
        {
            Complete(storage.Get<T>(typedKey.id));
        }

        public void Complete(T requestedData, SparkBlackboardStorageScope scope = SparkBlackboardStorageScope.None)
        {
            // This must come before StoreData. That call looks for a pending request on the key
            // and would otherwise complete this one again, recursing.
            blackboard.EndRequest(this);
            if (scope != SparkBlackboardStorageScope.None)
            {
                blackboard.StoreData(typedKey, requestedData, scope);
            }

            // The copy keeps a callback that adds another reader from breaking the loop.
            foreach (Action<T> callback in callbacks.ToArray())
            {
                callback(requestedData);
            }
        }

        public void AddCallback(Action<T> callback)
        {
            callbacks.Add(callback);
        }
    }
}
