using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// A product an upgrade needs in the inventory, and how many of it.
    /// </summary>
    [ZeroFormattable]
    public class UpgradePrerequisiteProductVO
    {
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual int quantity { get; set; }
    }
}
