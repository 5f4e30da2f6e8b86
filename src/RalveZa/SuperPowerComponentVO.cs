/*
 * Super power data shared on top of ActionComponentVO: cost points, upgrade level, visual ids and
 * rarity.
 */
using System.Collections.Generic;


namespace RalveZa
{
    public class SuperPowerComponentVO : ActionComponentVO  {
        public int cost_points;

        public int upgrade_level;
        
        public Dictionary<string, string> visual_ids;

        public string rarity_id;
    }
}
