/*
 * A request carries a uid, key, optional parameters and a data type, and can read from
 * BlackboardStorage. The generic form adds callbacks and Complete, whose scope defaults to None.
 */
using System;
using RalveZa.Spark.Impl;

namespace RalveZa.Spark
{
    public interface ISparkBlackboardRequest
    {
        int uid { get; }
        ISparkBlackboardKey key { get; }
        object parameters { get; }
        Type GetDataType();

        void RetrieveDataFromStorage(BlackboardStorage storage);
    }


    public interface ISparkBlackboardRequest<T> : ISparkBlackboardRequest
    {
        void Complete(T requestedData, SparkBlackboardStorageScope scope = SparkBlackboardStorageScope.None);
        void AddCallback(Action<T> callback);
    }

}
