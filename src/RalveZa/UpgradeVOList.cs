using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// The upgrade catalog as one serialized object.
    /// </summary>
    [ZeroFormattable]
    public class UpgradeVOList
    {
        [Index(0)]
        public virtual List<UpgradeVO> productList { get; set; }
    }
}
