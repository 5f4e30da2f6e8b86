namespace RalveZa
{
    /// <summary>
    /// A row of the match results' achievement summary: the achievement, the events it requires,
    /// and how many of them were counted before the match and are now.
    /// </summary>
    public class AchievementInfoData
    {
        public readonly VisualNotificationType type;
        public readonly string name;
        public readonly string description;
        public readonly int requiredEvents;
        public readonly int oldProgress;
        public readonly int completedEvents;

        public AchievementInfoData(VisualNotificationType type, string name, string description, int requiredEvents, int oldProgress, int completedEvents)
        {
            this.type = type;
            this.name = name;
            this.description = description;
            this.requiredEvents = requiredEvents;
            this.oldProgress = oldProgress;
            this.completedEvents = completedEvents;
        }
    }
}
