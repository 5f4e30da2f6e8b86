/*
 * Builds battle cells exactly as its parent does, adding no members.
 */
using UnityEngine;

namespace RalveZa
{
    public class TheirBattlesListViewDataSource : BattlesListViewDataSource
    {
    }
}
