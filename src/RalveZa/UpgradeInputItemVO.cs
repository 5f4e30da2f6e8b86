using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// A product an upgrade uses up, and how many of it.
    /// </summary>
    [ZeroFormattable]
    public class UpgradeInputItemVO
    {
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual int quantity { get; set; }
    }
}
