using System;
using System.Collections.Generic;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Answers a read from its storage when it holds the key, else asks the expert registered for
    /// the key's type; reads of a key already asked for wait on the same request.
    /// </summary>
    public class SparkBlackboard : ISparkBlackboard
    {
        private readonly BlackboardStorage storage = new BlackboardStorage();
        private readonly Dictionary<Type, ISparkBlackboardExpert> experts = new Dictionary<Type, ISparkBlackboardExpert>();
        private readonly Dictionary<string, ISparkBlackboardRequest> pendingRequests = new Dictionary<string, ISparkBlackboardRequest>();
        private int requestCount;

        public void RegisterExpert(Type type, ISparkBlackboardExpert expert)
        {
            experts[type] = expert;
        }

        public void Update()
        {
            foreach (ISparkBlackboardExpert expert in experts.Values)
            {
                expert.Update();
            }
        }

        /// <summary>
        /// A request waiting for this key is answered from the stored value.
        /// </summary>
        public T StoreData<T>(SparkBlackboardKey<T> key, T data, SparkBlackboardStorageScope scope)
        {
            storage.Store(key.id, data, scope);

            ISparkBlackboardRequest pending;
            if (pendingRequests.TryGetValue(key.id, out pending))
            {
                pending.RetrieveDataFromStorage(storage);
            }
            return data;
        }

        public void RetrieveData<T>(SparkBlackboardKey<T> key, Action<T> callback, object parameters = null)
        {
            if (storage.Contains(key.id))
            {
                callback(storage.Get<T>(key.id));
                return;
            }

            ISparkBlackboardRequest pending;
            if (pendingRequests.TryGetValue(key.id, out pending))
            {
                ((ISparkBlackboardRequest<T>)pending).AddCallback(callback);
                return;
            }

            ISparkBlackboardExpert expert;
            if (!experts.TryGetValue(typeof(T), out expert))
            {
                SparkLogger.Error("No expert knows '" + key.id + "'");
                return;
            }

            SparkBlackboardRequest<T> request = new SparkBlackboardRequest<T>(++requestCount, key, parameters, this);
            request.AddCallback(callback);
            pendingRequests[key.id] = request;
            if (!expert.ExecuteSparkBlackboardRequest(request))
            {
                pendingRequests.Remove(key.id);
                SparkLogger.Error("The expert for '" + key.id + "' refused the request");
            }
        }

        public T GetData<T>(SparkBlackboardKey<T> key)
        {
            return storage.Get<T>(key.id);
        }

        public bool ContainsKey<T>(SparkBlackboardKey<T> key)
        {
            return storage.Contains(key.id);
        }

        /// <summary>
        /// The experts drop what they hold for the scope too.
        /// </summary>
        public void Clear(SparkBlackboardStorageScope scope)
        {
            storage.Clear(scope);
            foreach (ISparkBlackboardExpert expert in experts.Values)
            {
                expert.Clear(scope);
            }
        }

        public ISparkBlackboardDataCollectionRetriever CreateDataCollectionRetriever()
        {
            return new SparkBlackboardDataCollectionRetriever(this);
        }

        /// <summary>
        /// Called by a request as it completes: later reads of the key ask again or read storage.
        /// </summary>
        public void EndRequest(ISparkBlackboardRequest request)
        {
            pendingRequests.Remove(request.key.id);
        }
    }
}
