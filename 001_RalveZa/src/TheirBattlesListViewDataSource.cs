using UnityEngine;
using UnityEngine.UI;

namespace RalveZa
{
    public class TheirBattlesListViewDataSource : BattlesListViewDataSource
    {
    }
}
