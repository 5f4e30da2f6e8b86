using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    /// <summary>
    /// A rank of the player's progression: the cred it takes to enter, the unit classes it unlocks
    /// and its missions. The mission lists are comma-separated mission ids.
    /// </summary>
    public class TierVO
    {
        public int tier;
        public string name;
        public string visual_id;
        public int cred_entrance_requirement;
        public List<string> unlocked_unit_classes;
        public string unlocked_mission_ids;
        public string practice_mission_ids;
        public string available_mission_ids;

        public List<string> unlockedMissionIds()
        {
            return SplitIds(unlocked_mission_ids);
        }

        public List<string> practiceMissionIds()
        {
            return SplitIds(practice_mission_ids);
        }

        public List<string> availableMissionIds()
        {
            return SplitIds(available_mission_ids);
        }

        static List<string> SplitIds(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return new List<string>();
            }
            return ids.Split(',').Select(id => id.Trim()).Where(id => id.Length > 0).ToList();
        }
    }
}
