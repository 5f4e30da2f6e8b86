/*
 * List-backed collection that the weighted-action expert empties and refills on each request.
 * Clear only empties the list; the expert returns pooled items separately. Enumeration exposes the
 * list's enumerator, so adding during a foreach throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa.Spark.Impl
{
    public class WeightedActionCollection : IWeightedActionCollection
    {
        public List<IWeightedAction> weightedActions { get; private set; }

        public WeightedActionCollection()
        {
            weightedActions = new List<IWeightedAction>();
        }

        public void Add( IWeightedAction newWeightedAction )
        {
            weightedActions.Add( newWeightedAction );
        }

        public IEnumerator<IWeightedAction> GetEnumerator()
        {
            return ( IEnumerator<IWeightedAction> )weightedActions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Clear()
        {
            weightedActions.Clear();
        }
    }
}
