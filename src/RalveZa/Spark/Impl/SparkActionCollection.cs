/*
 * Exposes the asset's action node list as the action collection the applicable actions expert
 * completes with; enumeration walks that list in its own order.
 */
using System.Collections;
using System.Collections.Generic;
using RalveZa.Spark.Data;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The applicable action nodes, in the asset's order.
    /// </summary>
    public class SparkActionCollection : ISparkActionCollection
    {
        private readonly List<SparkActionNode> actionNodes;

        public SparkActionCollection(List<SparkActionNode> actionNodes)
        {
            // Kept by reference, not copied, so the nodes stay the asset's own instances.
            this.actionNodes = actionNodes;
        }

        public IEnumerator<SparkActionNode> GetEnumerator()
        {
            return actionNodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
