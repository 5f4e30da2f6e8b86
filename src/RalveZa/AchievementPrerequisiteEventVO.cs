using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// An event an achievement counts: the event and how many of it complete the achievement.
    /// </summary>
    [ZeroFormattable]
    public class AchievementPrerequisiteEventVO
    {
        [Index(0)]
        public virtual string event_id { get; set; }

        [Index(1)]
        public virtual int total { get; set; }
    }
}
