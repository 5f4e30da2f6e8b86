/*
 * Defines the scopes for stored data, the blackboard store and a helper that fetches several keys
 * at once. Data is stored under typed keys with a scope, and Clear takes a scope. RetrieveData and
 * the collection retriever deliver values by callback, while GetData returns them directly.
 */
using System;
using UnityEngine;

namespace RalveZa.Spark
{
    public enum SparkBlackboardStorageScope
    {
        None,
        Action,
        Turn,
        Match
    }
    
    public interface ISparkBlackboard 
    {
        void RegisterExpert(System.Type type, ISparkBlackboardExpert expert);

        void Update();

        T StoreData<T>(SparkBlackboardKey<T> key, T data, SparkBlackboardStorageScope scope);

        void RetrieveData<T>(SparkBlackboardKey<T> key, Action<T> callback, object parameters = null);
        
        T GetData<T>(SparkBlackboardKey<T> key);

        bool ContainsKey<T>(SparkBlackboardKey<T> key);

        void Clear(SparkBlackboardStorageScope scope);

        ISparkBlackboardDataCollectionRetriever CreateDataCollectionRetriever();
    }

    public interface ISparkBlackboardDataCollectionRetriever
    {
        void AddKey<T>(SparkBlackboardKey<T> key);

        T GetData<T>(SparkBlackboardKey<T> key);

        /// <summary>
        /// The callback receives the retriever itself, and each added key's value is then read from
        /// it with GetData.
        /// </summary>
        void BeginRetrieving(Action<ISparkBlackboardDataCollectionRetriever> onAllDataRetrieved);

        void Reset();
    }
}
