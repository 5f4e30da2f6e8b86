using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// What a gacha crate holds: coins and cards, and how many of the cards are sensos, rares and
    /// epics.
    /// </summary>
    [ZeroFormattable]
    public class GachaInfoVO
    {
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual int coins { get; set; }

        [Index(2)]
        public virtual int cards { get; set; }

        [Index(3)]
        public virtual int sensos { get; set; }

        [Index(4)]
        public virtual int rares { get; set; }

        [Index(5)]
        public virtual int epics { get; set; }
    }
}
