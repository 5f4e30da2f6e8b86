/*
 * Holds a quest cycle's expiry time and length as two longs.
 */
namespace RalveZa
{
    public class QuestCycleTimer
    {
        public QuestCycleTimer(){}

        public long quest_cycle_time_expires;
        public long quest_cycle_time_length;
    }
}
