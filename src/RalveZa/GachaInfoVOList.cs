using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// The gacha crates as one serialized object.
    /// </summary>
    [ZeroFormattable]
    public class GachaInfoVOList
    {
        [Index(0)]
        public virtual List<GachaInfoVO> productList { get; set; }
    }
}
