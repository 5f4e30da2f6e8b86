/*
 * An identified group of loot locations, listed in MatchSettingsVO.loot_groups.
 */
#region

using System.Collections.Generic;

#endregion

namespace RalveZa
{
    public class LootGroupVO
    {
        public string id;
        public List<LootLocationVO> loot_locations = new List<LootLocationVO>();
    }
}
