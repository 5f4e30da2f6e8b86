using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A player level: the experience it takes, the features it unlocks and the rewards it grants.
    /// </summary>
    public class ExperienceVO
    {
        public int experience;
        public List<string> feature_unlock_tag;
        public List<string> reward_entry_ids;
    }
}
