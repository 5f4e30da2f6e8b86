using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// The achievement catalog as one serialized object.
    /// </summary>
    [ZeroFormattable]
    public class AchievementVOList
    {
        [Index(0)]
        public virtual List<AchievementVO> achievements { get; set; }
    }
}
