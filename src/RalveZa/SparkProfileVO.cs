using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A CPU opponent: its name, units, senso, super powers and colours, and whether players see it
    /// among their friends to battle.
    /// </summary>
    public class SparkProfileVO : IIdentifiable
    {
        public string name;
        public bool displaysInFriendsList;
        /// <summary>
        /// Unit class to unit data id pairs, as MatchSettingsFactory.SplitData reads them.
        /// </summary>
        public string unit_upgrades;
        public string current_selected_senso;
        public List<string> superpower_components;
        public int primaryColorIndex;
        public int secondaryColorIndex;

        public string id { get; set; }

        public FriendVO CreateFriendVO()
        {
            return new FriendVO { turbo_user_id = id, name = name, isAi = true };
        }
    }
}
