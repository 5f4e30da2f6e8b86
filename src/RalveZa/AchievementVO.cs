using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// An achievement of the catalog: the events that complete it and the rewards it grants. Read
    /// from the catalog data as JSON or ZeroFormatter; the generated formatters override every
    /// indexed property.
    /// </summary>
    [ZeroFormattable]
    public class AchievementVO
    {
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual string name { get; set; }

        [Index(2)]
        public virtual string description { get; set; }

        [Index(3)]
        public virtual List<string> tag_ids { get; set; }

        [Index(4)]
        public virtual string group_id { get; set; }

        [Index(5)]
        public virtual int tier { get; set; }

        [Index(6)]
        public virtual List<string> reward_entry_ids { get; set; }

        [Index(7)]
        public virtual List<AchievementPrerequisiteEventVO> prerequisite_events { get; set; }

        [Index(8)]
        public virtual List<string> prerequisite_achievement_ids { get; set; }

        [Index(9)]
        public virtual List<AchievementPrerequisiteProductVO> prerequisite_product_requirements { get; set; }

        [Index(10)]
        public virtual int repeat { get; set; }

        [Index(11)]
        public virtual long date_begin { get; set; }

        [Index(12)]
        public virtual long date_end { get; set; }

        [Index(13)]
        public virtual double duration { get; set; }

        [Index(14)]
        public virtual string link_key { get; set; }

        [Index(15)]
        public virtual string link_url { get; set; }

        [Index(16)]
        public virtual Dictionary<string, string> metadata { get; set; }
    }
}
