namespace RalveZa
{
    /// <summary>
    /// How far an achievement is: the events counted so far of those it requires.
    /// </summary>
    public class AchievementProgressTuple
    {
        public int completedEvents;
        public int requiredEvents;

        public AchievementProgressTuple(int completedEvents, int requiredEvents)
        {
            this.completedEvents = completedEvents;
            this.requiredEvents = requiredEvents;
        }
    }
}
