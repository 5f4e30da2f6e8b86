using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// A tag an upgrade needs in the inventory, and how many items carrying it.
    /// </summary>
    [ZeroFormattable]
    public class UpgradePrerequisiteTagVO
    {
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual int quantity { get; set; }
    }
}
