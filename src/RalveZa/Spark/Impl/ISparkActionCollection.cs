using System.Collections.Generic;
using RalveZa.Spark.Data;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The action nodes an agent weighs this action, their sensor data set.
    /// </summary>
    public interface ISparkActionCollection : IEnumerable<SparkActionNode>
    {
    }
}
