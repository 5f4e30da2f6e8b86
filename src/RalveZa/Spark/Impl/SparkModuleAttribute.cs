using System;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Marks an expert of the main blackboard: every agent adds one of each to its container.
    /// </summary>
    public class SparkModuleAttribute : Attribute
    {
    }
}
