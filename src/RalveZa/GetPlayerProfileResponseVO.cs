using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Another player's profile: who, their level, their stats by name, and their deck collection
    /// (the JSON of a UnitDeckColectionVO, as their deck collection item holds it).
    /// </summary>
    public class GetPlayerProfileResponseVO : NetworkResponseVO
    {
        public string target_turbo_user_id;
        public string target_name;
        public string target_photo_url;
        public int target_level;
        public Dictionary<string, string> target_stats;
        public string target_deck_collection;
    }
}
