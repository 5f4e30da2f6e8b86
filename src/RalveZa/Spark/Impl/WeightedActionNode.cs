/*
 * One candidate action: an action node paired with a parameter set, plus the weight that node
 * gives it. Init sets the pair and zeroes the weight, and CalculateWeight fills it in. Restore
 * clears both references for the pool. Commands, weight and ToString all call the node, so they
 * need Init first.
 */
using System.Collections.Generic;
using RalveZa.Spark.Data;
using strange.extensions.pool.api;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// A candidate action: an action node with one set of parameters, weighed by the node's graph.
    /// Pooled.
    /// </summary>
    public class WeightedActionNode : IWeightedAction, IPoolable
    {
        public float weight { get; private set; }

        public SparkActionNode associatedActionNode { get; private set; }

        public SparkActionParams associatedActionParams { get; private set; }

        public void Init(SparkActionParams actionParams, SparkActionNode actionNode)
        {
            associatedActionParams = actionParams;
            associatedActionNode = actionNode;
            // The weight stays 0 until CalculateWeight runs.
            weight = 0f;
        }

        public List<IPlayerCommand> GetAssociatedPlayerCommand()
        {
            return associatedActionNode.GeneratePlayerCommands(associatedActionParams);
        }

        public void CalculateWeight()
        {
            weight = associatedActionNode.CalculateWeight(associatedActionParams);
        }

        public void Restore()
        {
            Init(null, null);
        }

        public void Retain()
        {
            retain = true;
        }

        public void Release()
        {
            retain = false;
        }

        public bool retain { get; private set; }

        public override string ToString()
        {
            return associatedActionNode.ToString(associatedActionParams) + " (" + weight + ")";
        }
    }
}
