using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A campaign: its missions, and what unlocks it (missions completed and tags, such as a
    /// level, held).
    /// </summary>
    public class CampaignVO
    {
        public string name;
        public string description;
        public List<string> campaign_mission_ids;
        public List<string> prerequisite_complete_mission_ids;
        public List<PrerequisiteTagVO> prerequisite_tag_records;
    }
}
