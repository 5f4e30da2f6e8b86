/*
 * Holds available actions, re-sorted by ascending priority number after each addition, and
 * enumerates them in that order. Sorting uses each action's IComparable, so every added action
 * must implement it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    public class MatchActionCollection : IEnumerable<IMatchAction>
    {
        public MatchActionCollection ()
        {
            availableActions = new List<IMatchAction> ();
        }

        public List<IMatchAction> availableActions { get; private set; }

        public void AddAction (IMatchAction action)
        {
            availableActions.Add (action);
            // List.Sort is unstable, so actions with equal priority have no guaranteed order.
            availableActions.Sort ();
        }

        public IEnumerator<IMatchAction> GetEnumerator()
        {
            return availableActions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
