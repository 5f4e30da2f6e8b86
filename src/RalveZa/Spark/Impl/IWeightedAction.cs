/*
 * Candidate action linked to a Spark action node and its params, with a read-only float weight, a
 * CalculateWeight step and a list of player commands.
 */
using RalveZa.Spark.Data;
using System.Collections.Generic;
namespace RalveZa.Spark.Impl
{
    public interface IWeightedAction
    {
        float weight { get; }
        
        SparkActionNode associatedActionNode { get; }
        
        SparkActionParams associatedActionParams { get; }

        List<IPlayerCommand> GetAssociatedPlayerCommand();

        void CalculateWeight();
    }

}
