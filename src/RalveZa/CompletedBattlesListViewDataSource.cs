/*
 * Inherits all battle cell building from its parent and adds no members.
 */
using UnityEngine;

namespace RalveZa
{
    public class CompletedBattlesListViewDataSource : BattlesListViewDataSource
    {
    }
}
