using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// A product an achievement needs in the inventory, and whether claiming the achievement uses
    /// it up.
    /// </summary>
    [ZeroFormattable]
    public class AchievementPrerequisiteProductVO
    {
        [Index(0)]
        public virtual string catalog_product_id { get; set; }

        [Index(1)]
        public virtual int quantity { get; set; }

        [Index(2)]
        public virtual bool consume_on_claim { get; set; }
    }
}
