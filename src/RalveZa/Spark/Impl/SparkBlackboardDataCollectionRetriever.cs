/*
 * Gathers the data of several blackboard keys and calls back once every one has arrived. AddKey
 * only queues a closure per key; BeginRetrieving runs them all, and each arrival files its value
 * in retrievedData by key id and counts down to the final callback. GetData reads that dictionary
 * afterwards, and Reset empties both lists for reuse.
 */
using System;
using System.Collections.Generic;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Reads several keys of one blackboard and calls back once all of them have arrived.
    /// </summary>
    public class SparkBlackboardDataCollectionRetriever : ISparkBlackboardDataCollectionRetriever
    {
        private readonly ISparkBlackboard blackboard;
        private readonly List<Action<Action>> retrievals = new List<Action<Action>>();
        private readonly Dictionary<string, object> retrievedData = new Dictionary<string, object>();

        public SparkBlackboardDataCollectionRetriever(ISparkBlackboard blackboard)
        {
            this.blackboard = blackboard;
        }

        public void AddKey<T>(SparkBlackboardKey<T> key)
        {
            // A key whose expert is missing or refuses the request never calls back, so the count
            // never reaches zero and onAllDataRetrieved never fires.
            retrievals.Add(onRetrieved => blackboard.RetrieveData(key, data =>
            {
                retrievedData[key.id] = data;
                onRetrieved();
            }));
        }

        public T GetData<T>(SparkBlackboardKey<T> key)
        {
            // Throws if the key has not arrived yet; call it only from or after the completion
            // callback.
            return (T)retrievedData[key.id];
        }

        /// <summary>
        /// With no keys added it calls back at once.
        /// </summary>
        public void BeginRetrieving(Action<ISparkBlackboardDataCollectionRetriever> onAllDataRetrieved)
        {
            // A key added twice counts twice; both arrivals write the same entry.
            int remaining = retrievals.Count;
            if (remaining == 0)
            {
                onAllDataRetrieved(this);
                return;
            }

            // Values already in storage arrive at once, so the final callback may run before this
            // loop ends. Iterating a copy keeps a callback that adds keys from breaking the loop.
            foreach (Action<Action> retrieval in retrievals.ToArray())
            {
                retrieval(() =>
                {
                    remaining--;
                    if (remaining == 0)
                    {
                        onAllDataRetrieved(this);
                    }
                });
            }
        }

        public void Reset()
        {
            retrievals.Clear();
            retrievedData.Clear();
        }
    }
}
