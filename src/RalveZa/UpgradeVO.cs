/*
 * A ZeroFormatter record: each Index fixes its member's slot in the binary layout, so the numbers
 * must stay unique and unchanged for stored data to read back. ZeroFormatter requires the members
 * to be virtual. The prerequisite records name what the inventory must hold, while the input
 * records name what the upgrade uses up.
 */
using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// An upgrade of the catalog: what it needs and uses up, what it grants, and how long it takes.
    /// </summary>
    [ZeroFormattable]
    public class UpgradeVO : IIdentifiable
    {
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual string name { get; set; }

        [Index(2)]
        public virtual string description { get; set; }

        [Index(3)]
        public virtual string upgrade_level { get; set; }

        [Index(4)]
        public virtual int xp { get; set; }

        [Index(5)]
        public virtual List<UpgradePrerequisiteTagVO> prerequisite_tag_records { get; set; }

        [Index(6)]
        public virtual List<UpgradePrerequisiteProductVO> prerequisite_product_records { get; set; }

        [Index(7)]
        public virtual List<UpgradeInputItemVO> input_product_records { get; set; }

        [Index(8)]
        public virtual Dictionary<string, int> input_tag_records { get; set; }

        [Index(9)]
        public virtual string[] output_reward_entry_ids { get; set; }

        [Index(10)]
        public virtual long timer_duration { get; set; }

        [Index(11)]
        public virtual Dictionary<string, int> timer_skip_price { get; set; }
    }
}
