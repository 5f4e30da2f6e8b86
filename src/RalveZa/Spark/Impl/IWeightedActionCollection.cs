/*
 * Enumerable collection of weighted actions, also exposed as a list, with Add and Clear.
 */
using System.Collections.Generic;

namespace RalveZa.Spark.Impl
{
    public interface IWeightedActionCollection : IEnumerable<IWeightedAction>
    {
        List<IWeightedAction> weightedActions { get; }

        void Add(IWeightedAction newWeightedAction);

        void Clear();
    }
}
